/*
 * Loads sprites from Resources into five static dictionaries, grouped by damage type, unit stat,
 * action, unit and icon. GetSprite then turns a prefixed name such as "Action/Move" or
 * "Unit/Human/Mage" into an entry in the matching dictionary. LoadAllImages is an instance method
 * that fills static state, and it must run before any GetSprite call, because until then the
 * dictionaries are null. Calling it again builds new dictionaries and replaces the old ones. A
 * path that Resources.Load cannot find stores null under its key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Images : MonoBehaviour
{
    public void LoadAllImages()
    {
        // Each dictionary is created fresh here, so the Add calls below cannot hit a duplicate key
        // even when this method runs more than once.
        DamageImages = new Dictionary<DamageTypes, Sprite>();
        DamageImages.Add(DamageTypes.Slashing, Resources.Load<Sprite>("Images/Atlas/AtlasImages/Slashing"));
        DamageImages.Add(DamageTypes.Piercing, Resources.Load<Sprite>("Images/Atlas/AtlasImages/Piercing"));
        DamageImages.Add(DamageTypes.Crushing, Resources.Load<Sprite>("Images/Atlas/AtlasImages/Crushing"));
        DamageImages.Add(DamageTypes.Fire, Resources.Load<Sprite>("Images/Atlas/AtlasImages/Fire"));
        DamageImages.Add(DamageTypes.Energy, Resources.Load<Sprite>("Images/Atlas/AtlasImages/Energy"));
        DamageImages.Add(DamageTypes.Ice, Resources.Load<Sprite>("Images/Atlas/AtlasImages/Ice"));
        DamageImages.Add(DamageTypes.Poison, Resources.Load<Sprite>("Images/Atlas/AtlasImages/Poison"));
        DamageImages.Add(DamageTypes.Saint, Resources.Load<Sprite>("Images/Atlas/AtlasImages/Saint"));
        DamageImages.Add(DamageTypes.Dark, Resources.Load<Sprite>("Images/Atlas/AtlasImages/Dark"));

        // The Hp stat is stored from the "Health" asset. GetSprite looks it up by that same word,
        // not by the enum name.
        StatsImages = new Dictionary<UnitStat, Sprite>();
        StatsImages.Add(UnitStat.Hp, Resources.Load<Sprite>("Images/Atlas/AtlasImages/Health"));
        StatsImages.Add(UnitStat.Stamina, Resources.Load<Sprite>("Images/Atlas/AtlasImages/Stamina"));

        ActionImages = new Dictionary<string, Sprite>();
        ActionImages.Add("Dodge", Resources.Load<Sprite>("Images/Actions/Dodge"));
        ActionImages.Add("Parry", Resources.Load<Sprite>("Images/Actions/Parry"));
        ActionImages.Add("SwordStrike", Resources.Load<Sprite>("Images/Actions/SwordStrike"));
        ActionImages.Add("Rest", Resources.Load<Sprite>("Images/Actions/Rest"));
        ActionImages.Add("AnimalBite", Resources.Load<Sprite>("Images/Actions/AnimalBite"));
        ActionImages.Add("AnimalPoisonBite", Resources.Load<Sprite>("Images/Actions/AnimalPoisonBite"));
        ActionImages.Add("Move", Resources.Load<Sprite>("Images/Actions/Move"));

        // Keys are "category/name". GetSprite expects callers to put "Unit/" in front, so
        // "Unit/Animal/Rat" reads the "Animal/Rat" entry.
        UnitImages = new Dictionary<string, Sprite>();
        UnitImages.Add("Insect/Wasp", Resources.Load<Sprite>("Images/Units/Insects/Wasp"));
        UnitImages.Add("Animal/Wolf", Resources.Load<Sprite>("Images/Units/Animals/Wolf"));
        UnitImages.Add("Animal/Rat", Resources.Load<Sprite>("Images/Units/Animals/Rat"));
        UnitImages.Add("Animal/ArmoredRat", Resources.Load<Sprite>("Images/Units/Animals/ArmoredRat"));
        UnitImages.Add("Human/Knight", Resources.Load<Sprite>("Images/Units/Human/Knight"));
        UnitImages.Add("Human/KnightF", Resources.Load<Sprite>("Images/Units/Human/KnightF"));
        UnitImages.Add("Human/Mage", Resources.Load<Sprite>("Images/Units/Human/Mage"));
        UnitImages.Add("Human/MageF", Resources.Load<Sprite>("Images/Units/Human/MageF"));

        // Dodge and Parry load the same asset paths as ActionImages, but are stored again here
        // under icon keys.
        IconImages = new Dictionary<string, Sprite>();
        IconImages.Add("Dodge", Resources.Load<Sprite>("Images/Actions/Dodge"));
        IconImages.Add("Parry", Resources.Load<Sprite>("Images/Actions/Parry"));
        IconImages.Add("DecreaseAmplifiers", Resources.Load<Sprite>("Images/Atlas/AtlasImages/DecreaseAmplifiers"));
        IconImages.Add("ActionStop", Resources.Load<Sprite>("Images/Primitives/ActionStop"));
        IconImages.Add("ActionLock", Resources.Load<Sprite>("Images/Primitives/ActionLock"));
        IconImages.Add("WinText", Resources.Load<Sprite>("Images/Battle/WinText"));
        IconImages.Add("LoseText", Resources.Load<Sprite>("Images/Battle/LoseText"));
    }

    /// <summary>
    /// Each accepted name is a separate case, and there is no prefix parsing. A sprite added in
    /// LoadAllImages cannot be reached until a matching case is added here. Example: "Icon/WinText"
    /// returns IconImages["WinText"].
    /// </summary>
    public static Sprite GetSprite(string name)
    {
        switch (name)
        {
            // These cases use nameof, so the expected string is the enum member's name. Renaming a
            // DamageTypes member changes which string callers must pass.
            case nameof(DamageTypes.Slashing):
                return DamageImages[DamageTypes.Slashing];
            case nameof(DamageTypes.Piercing):
                return DamageImages[DamageTypes.Piercing];
            case nameof(DamageTypes.Crushing):
                return DamageImages[DamageTypes.Crushing];
            case nameof(DamageTypes.Poison):
                return DamageImages[DamageTypes.Poison];
            case nameof(DamageTypes.Fire):
                return DamageImages[DamageTypes.Fire];
            case nameof(DamageTypes.Energy):
                return DamageImages[DamageTypes.Energy];
            case nameof(DamageTypes.Ice):
                return DamageImages[DamageTypes.Ice];
            case nameof(DamageTypes.Saint):
                return DamageImages[DamageTypes.Saint];
            case nameof(DamageTypes.Dark):
                return DamageImages[DamageTypes.Dark];

            // The literal "Health" maps to UnitStat.Hp. Stamina matches its enum name through
            // nameof instead.
            case "Health":
                return StatsImages[UnitStat.Hp];
            case nameof(UnitStat.Stamina):
                return StatsImages[UnitStat.Stamina];

            case "Action/Dodge":
                return ActionImages["Dodge"];
            case "Action/Parry":
                return ActionImages["Parry"];
            case "Action/SwordStrike":
                return ActionImages["SwordStrike"];
            case "Action/Rest":
                return ActionImages["Rest"];
            case "Action/AnimalBite":
                return ActionImages["AnimalBite"];
            case "Action/AnimalPoisonBite":
                return ActionImages["AnimalPoisonBite"];
            case "Action/Move":
                return ActionImages["Move"];

            case "Unit/Insect/Wasp":
                return UnitImages["Insect/Wasp"];
            case "Unit/Animal/Wolf":
                return UnitImages["Animal/Wolf"];
            case "Unit/Animal/Rat":
                return UnitImages["Animal/Rat"];
            case "Unit/Animal/ArmoredRat":
                return UnitImages["Animal/ArmoredRat"];
            case "Unit/Human/Knight":
                return UnitImages["Human/Knight"];
            case "Unit/Human/KnightF":
                return UnitImages["Human/KnightF"];
            case "Unit/Human/Mage":
                return UnitImages["Human/Mage"];
            case "Unit/Human/MageF":
                return UnitImages["Human/MageF"];

            case "Icon/Dodge":
                return IconImages["Dodge"];
            case "Icon/Parry":
                return IconImages["Parry"];
            case "Icon/DecreaseAmplifiers":
                return IconImages["DecreaseAmplifiers"];
            case "Icon/ActionStop":
                return IconImages["ActionStop"];
            case "Icon/ActionLock":
                return IconImages["ActionLock"];
            case "Icon/WinText":
                return IconImages["WinText"];
            case "Icon/LoseText":
                return IconImages["LoseText"];

            // Any name without a case throws, and the message includes the requested name. Callers
            // get no null fallback.
            default:
                throw new Exception("Изображение: [" + name + "] не определено");
        }
    }

    /// <summary>
    /// These fields stay null until LoadAllImages runs. They are public and static, so every
    /// instance and caller shares one set.
    /// </summary>
    public static Dictionary<DamageTypes, Sprite> DamageImages;
    public static Dictionary<UnitStat, Sprite> StatsImages;
    public static Dictionary<string, Sprite> ActionImages;
    public static Dictionary<string, Sprite> UnitImages;
    public static Dictionary<string, Sprite> IconImages;

}
