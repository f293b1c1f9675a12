/*
 * Turns an ActionTemplate, optionally paired with Equipment, into a list of ready-to-apply effect
 * objects. The constructor converts each template effect in turn. Damage values come from the
 * equipment's damage of the matching type, passed through Formula.CalcActionDamage. Equipment
 * damage types that no template effect used are then added as extra target-area damage effects.
 * GetDescription reads Template and the finished Effects list to build display lines, so it sees
 * only the effects that survived construction. Each nested effect class captures its values at
 * construction and exposes them through private-setter properties, along with an Order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class BattleAction
{
    public ActionTemplate Template { get; private set; }
    public Equipment Equipment { get; private set; }

    public BattleAction(ActionTemplate template) : this(template, null) { }

    public BattleAction(ActionTemplate template, Equipment equipment)
    {
        Template = template;
        Equipment = equipment;

        // Maps each damage type on the equipment to its damage entry. Dictionary.Add throws
        // ArgumentException if equipment.Damages lists the same type twice.
        var equipmentDamages = new Dictionary<DamageTypes, OneDamage>();
        if (equipment != null)
            foreach (var one in equipment.Damages)
                equipmentDamages.Add(one.DamageType, one);

        // Records equipment damage types that a template effect actually drew power from. Types
        // missing from this list are appended as extra damage effects after the loop.
        List<DamageTypes> usedDamages = new List<DamageTypes>();

        foreach (var effect in template.Effects)
        {
            switch (effect)
            {
                case ActionTemplate.TemplateMoveEffect moveEffect:
                    Effects.Add(new MoveEffect(moveEffect));
                    break;
                case ActionTemplate.TemplateDamageEffect damageEffect:
                    DamageTypes usedDamageType = damageEffect.DamageType;
                    // An inheritable damage effect ignores its own type and uses the equipment's
                    // BasicType. With no equipment it is dropped entirely rather than falling back
                    // to the template type.
                    if (damageEffect.Inheritable)
                    {
                        if (equipment == null)
                            continue;
                        usedDamageType = equipment.BasicType;
                    }

                    // Power is 0 when there is no equipment or the equipment has no damage of this
                    // type, so the result then depends only on the template's modifier and value.
                    int power = equipmentDamages.ContainsKey(usedDamageType)
                        ? equipmentDamages[usedDamageType].Value
                        : 0;
                    int value = Formula.CalcActionDamage(power, damageEffect.Modifier, damageEffect.Value);
                    // Effects whose computed damage is zero or negative are dropped. They never
                    // reach Effects, and their type is not marked as used.
                    if (value <= 0)
                        continue;

                    // Only a positive equipment contribution claims the type. A type whose damage
                    // was dropped above, or whose equipment value is 0, stays unused and is
                    // appended below at its raw equipment value.
                    if(power > 0)
                        usedDamages.Add(usedDamageType);

                    Effects.Add(new DamageEffect(usedDamageType, value, damageEffect.Area,
                        damageEffect.Delivery, damageEffect.ExtraTargetModifier, damageEffect.Order));
                    break;
                case ActionTemplate.TemplateBuffEffect buffEffect:
                    Effects.Add(new BuffEffect(buffEffect, equipment));
                    break;
                case ActionTemplate.TemplateRestoreEffect restore:
                    Effects.Add(new RestoreEffect(restore, 0));
                    break;
                case ActionTemplate.TemplateTargetCleanEffect targetClean:
                    Effects.Add(new TargetCleanEffect(targetClean));
                    break;
                case ActionTemplate.TemplateSelfCleanEffect selfClean:
                    Effects.Add(new SelfCleanEffect(selfClean));
                    break;
                default:
                    // Every template effect subtype needs a case here, otherwise building the
                    // action throws.
                    throw new Exception("Не обработан тип ActionTemplate.Effect");
            }
        }

        // Example: the equipment has damage types A and B, and the template has one damage effect
        // of type A with positive power. B stays unused and is appended as a DamageEffect with B's
        // raw value, Area.Target, extra target modifier 1 and B's delivery.
        var unusedDamageTypes = equipmentDamages.Keys.ToList();
        unusedDamageTypes.RemoveAll(t => usedDamages.Contains(t));
        var damageEffects = Effects.OfType<DamageEffect>().ToList();
        // Equipment damage is appended only when the action already has at least one damage
        // effect, so buff-only or move-only actions never deal equipment damage.
        if (damageEffects.Count > 0)
        {
            if (unusedDamageTypes.Count > 0)
            {
                // The appended effects share the highest Order among the existing damage effects.
                // The list is non-empty at this point, so Max always has a value.
                int newOrder = damageEffects.Select(t => t.Order).Max();
                foreach (var type in unusedDamageTypes)
                {
                    Effects.Add(new DamageEffect(
                        type,
                        equipmentDamages[type].Value,
                        Area.Target,
                        equipmentDamages[type].Delivery,
                        1,
                        newOrder
                    ));
                }
            }
        }
    }

    public int Stamina => Template.Stamina;
    /// <summary>
    /// The property initializer runs before the constructor body, including when called through the
    /// one-argument constructor, so Effects is never null while the constructor adds to it.
    /// </summary>
    public List<IEffect> Effects { get; private set; } = new List<IEffect>();

    /// <summary>
    /// Получить описание навыка
    /// </summary>
    /// <returns></returns>
    public List<string> GetDescription(Unit unit)
    {
        // The result holds the template name, one target line, a stamina line only when the cost
        // is positive, then one line per effect.
        List<string> list = new List<string>();

        list.Add(Template.Name);

        #region Target
        // Only four target kinds have text. Any other ActionTarget makes GetDescription throw.
        switch (Template.Target)
        {
            case ActionTarget.AnyEnemy:
                list.Add("Цель: Любая вражеская");
                break;
            case ActionTarget.FirstLineEnemy:
                list.Add("Цель: Враг в первом ряду");
                break;
            case ActionTarget.FreePositionSelfSide:
                list.Add("Цель: Свободная клетка на своей стороне");
                break;
            case ActionTarget.Self:
                list.Add("Цель: На себя");
                break;
            default:
                throw new Exception("Тип цели " + Template.Target.ToString() + " не определён");
        }
        #endregion

        if (Stamina > 0)
            list.Add("Требования: " + Texts.GetStaminaCostText(Stamina));

        // Effects are numbered from 1 in list order, which is construction order, not their Order
        // value.
        for (int i = 0; i < Effects.Count; i++)
        {
            switch (Effects[i])
            {
                case MoveEffect moveE:
                    list.Add($"Эффект {i + 1}: Переход на другую клетку");
                    break;
                case DamageEffect damageE:
                    {
                        list.Add($"Эффект {i + 1}: {Texts.GetDamageEffectText(damageE, unit)}");
                        break;
                    }
                default:
                    // Effect types without dedicated text are shown by their runtime type name.
                    list.Add($"Эффект {i + 1}:{Effects[i].GetType()}");
                    break;
            }
        }
        return list;
    }


    #region Effects
    public class MoveEffect : IEffect
    {
        public int Order { get; private set; }
        public MoveEffect(ActionTemplate.TemplateMoveEffect moveEffect)
        {
            Order = moveEffect.Order;
        }
    }
    /// <summary>
    /// Holds damage already resolved from the template and equipment, so Value needs no further
    /// equipment lookup.
    /// </summary>
    public class DamageEffect : IEffect
    {
        public DamageTypes DamageType { get; private set; }
        public int Value { get; private set; }
        public Area Area { get; private set; }
        public Delivery Delivery { get; private set; }
        public float ExtraTargetModifier { get; private set; }
        /// <summary>
        /// Порядок применения. От 0 до бесконечности
        /// </summary>
        public int Order { get; private set; }

        public DamageEffect(DamageTypes damageType, int value, Area area, Delivery delivery, float extraTargetModifier, int order)
        {
            DamageType = damageType;
            Value = value;
            Area = area;
            Delivery = delivery;
            ExtraTargetModifier = extraTargetModifier;
            Order = order;
        }

        public override string ToString()
        {
            return $"DT: {DamageType.ToString()}, Value: {Value}, Area: {Area.ToString()}, Delivery: {Delivery}, ETM: {ExtraTargetModifier}, O: {Order}";
        }
    }
    /// <summary>
    /// The buff object is built once, when the action is constructed, from the template's buff
    /// template and the action's equipment. Its area is always Target.
    /// </summary>
    public class BuffEffect : IEffect
    {
        public IBuff Buff { get; private set; }
        public Area Area { get; private set; }
        public int Order { get; private set; }
        public BuffEffect(ActionTemplate.TemplateBuffEffect templateEffect, Equipment equipment)
        {
            // The buff template computes the buff's numbers from the equipment stats (for example
            // DodgeTemplate reads DodgeChance), and equipment may be null.
            Buff = templateEffect.BuffTemplate.CreateBuff(equipment);
            Area = Area.Target;
            Order = templateEffect.Order;
        }
    }
    /// <summary>
    /// Copies stat, value, overflow flag, extra target modifier and order from the template. The
    /// area is always Target.
    /// </summary>
    public class RestoreEffect : IEffect
    {
        public UnitStat Stat { get; private set; }
        public int Value { get; private set; }
        public bool InOver { get; private set; }
        public Area Area { get; private set; }
        public float ExtraTargetModifier { get; private set; }
        public int Order { get; private set; }

        public RestoreEffect(ActionTemplate.TemplateRestoreEffect templateEffect, int equipPower)
        {
            Stat = templateEffect.Stat;
            Value = templateEffect.Value;
            InOver = templateEffect.InOver;
            ExtraTargetModifier = templateEffect.ExtraTargetModifier;
            Area = Area.Target;
            Order = templateEffect.Order;
        }
    }
    public class TargetCleanEffect : IEffect
    {
        public int Count { get; private set; }
        public int Order { get; private set; }

        public TargetCleanEffect(ActionTemplate.TemplateTargetCleanEffect templateEffect)
        {
            Count = templateEffect.Count;
            Order = templateEffect.Order;
        }
    }
    public class SelfCleanEffect : IEffect
    {
        public int Count { get; private set; }
        public int Order { get; private set; }

        public SelfCleanEffect(ActionTemplate.TemplateSelfCleanEffect templateEffect)
        {
            Count = templateEffect.Count;
            Order = templateEffect.Order;
        }
    }
    #endregion
    /// <summary>
    /// Every effect exposes Order, the application order shared by all effect kinds.
    /// </summary>
    public interface IEffect
    {
        /// <summary>
        /// Порядок применения. От 0 до бесконечности
        /// </summary>
        int Order { get; }
    }
}
