/*
 * Holds the fixed data of an action, such as its id, name, slot, target kind, stamina cost, icon
 * and animation. It also holds a list of effect templates, and each kind of effect is its own
 * nested class that carries an integer Order. The constructor sets only the main fields. Effects
 * are added to the list afterwards, and RechargeTime stays 0 until it is assigned.
 */
using System.Collections.Generic;

/// <summary>
/// Шаблон действия, содержит статичные данные: название, эффекты и т.д.
/// </summary>
public class ActionTemplate
{
    public int Id { get; private set; }
    public string Name { get; private set; }
    public ActionSlot Slot { get; private set; }
    public ActionTarget Target { get; private set; }
    public string Image { get; set; }
    public int Stamina { get; set; }
    public int RechargeTime { get; set; }
    public string AnimationTemplate { get; set; }

    /// <summary>
    /// Starts empty for every template and is never filled by the constructor, so callers add the
    /// effect templates after construction.
    /// </summary>
    public List<ITemplateEffect> Effects { get; private set; } = new List<ITemplateEffect>();

    /// <summary>
    /// Конструктор
    /// </summary>
    /// <param name="name">Название</param>
    /// <param name="source">Откуда действие может быть выполнено (в позиции героя может быть до 4-ти различных действий)</param>
    /// <param name="target">Цель действия</param>
    /// <param name="stamina">Стоимость в выносливости</param>
    /// <param name="image">Путь до иконки</param>
    public ActionTemplate(int id, string name, ActionSlot source, ActionTarget target, int stamina, string image, string animTemplate)
    {
        Id = id;
        Name = name;
        Slot = source;
        Target = target;
        Stamina = stamina;
        Image = image;
        AnimationTemplate = animTemplate;
    }

    public class TemplateMoveEffect : ITemplateEffect
    {
        public int Order { get; private set; }

        public TemplateMoveEffect(int order)
        {
            Order = order;
        }
    }

    /// <summary>
    /// Damage template holding type, base value, modifier, area and delivery; Inheritable is the
    /// only field left to set after construction.
    /// </summary>
    public class TemplateDamageEffect : ITemplateEffect
    {
        public DamageTypes DamageType { get; private set; }
        public int Value { get; private set; }
        public float Modifier { get; private set; }
        public Area Area { get; private set; }
        public Delivery Delivery { get; private set; }
        public float ExtraTargetModifier { get; private set; }
        public int Order { get; private set; }
        // * Наследуется ли на всех наложенных солдатов
        public bool Inheritable { get; set; }

        public TemplateDamageEffect(DamageTypes damageType, int value, float modifier, Area area, Delivery delivery, int order)
        {
            DamageType = damageType;
            Value = value;
            Modifier = modifier;
            Area = area;
            Delivery = delivery;
            // There is no constructor parameter for this and the setter is private, so a damage
            // template's extra-target modifier is always 1.0. Extra targets therefore take the
            // same multiplier as the main one.
            ExtraTargetModifier = 1.0f;
            Order = order;
        }
    }

    public class TemplateBuffEffect : ITemplateEffect
    {
        public IBuffTemplate BuffTemplate { get; private set; }
        public Area Area { get; private set; }
        public int Order { get; private set; }

        public TemplateBuffEffect(IBuffTemplate buffTemplate, Area area, int order)
        {
            BuffTemplate = buffTemplate;
            Area = area;
            Order = order;
        }
    }

    /// <summary>
    /// Unlike the damage template, the restore template takes its extra-target modifier from the
    /// caller, so extra targets may get a different share of Value.
    /// </summary>
    public class TemplateRestoreEffect : ITemplateEffect
    {
        public UnitStat Stat { get; private set; }
        public int Value { get; private set; }
        public float Modifier { get; private set; }
        public bool InOver { get; private set; }
        public Area Area { get; private set; }
        public float ExtraTargetModifier { get; private set; }
        public int Order { get; private set; }

        /// <summary>
        /// The parameter order here is (stat, area, value, ...), while the damage template uses
        /// (type, value, ..., area, ...). Check positions when adding calls.
        /// </summary>
        public TemplateRestoreEffect(UnitStat stat, Area area, int value, float modifier, bool inOver, float extraTargetModifier, int order)
        {
            Stat = stat;
            Area = area;
            Value = value;
            Modifier = modifier;
            InOver = inOver;
            Order = order;
            ExtraTargetModifier = extraTargetModifier;
        }
    }

    public class TemplateTargetCleanEffect : ITemplateEffect
    {
        public int Count { get; private set; }
        public int Order { get; private set; }

        /// <summary>
        /// When count is omitted it defaults to int.MaxValue, so no smaller limit applies unless
        /// one is given.
        /// </summary>
        public TemplateTargetCleanEffect(int order, int count = int.MaxValue) 
        {
            Count = count;
            Order = order;
        }
    }

    public class TemplateSelfCleanEffect : ITemplateEffect
    {
        public int Count { get; private set; }
        public int Order { get; private set; }

        /// <summary>
        /// Same default as the target variant: leaving out count gives int.MaxValue.
        /// </summary>
        public TemplateSelfCleanEffect(int order, int count = int.MaxValue)
        {
            Count = count;
            Order = order;
        }
    }
}
