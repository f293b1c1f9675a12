/*
 * Builds the game's static catalogues of locations, action templates, equipment and creatures,
 * each as a dictionary keyed by its id. Private factory methods fill them once into public static
 * fields, which the rest of the program reads as shared lookup tables. An action template combines
 * a slot, a targeting rule, a stamina cost and two resource paths with an ordered list of effects.
 * Effects are damage, restore, move or buff entries, and a buff entry wraps a buff template.
 */
using System;
using System.Collections.Generic;

public class Data
{
	/// <summary>
	/// The key repeats the id passed to each Location, so lookups by LocationId return the matching
	/// entry; Dictionary.Add throws if a key is added twice.
	/// </summary>
	private static Dictionary<LocationId, Location> CreateLocations()
	{
		var locations = new Dictionary<LocationId, Location>();
		
		locations.Add(
			LocationId.Capital, 
			new Location(LocationId.Capital, "Столица", 1)
		);
		
		locations.Add(
			LocationId.GrainField, 
			new Location(LocationId.GrainField, "Поля", 2)
		);
		
		locations.Add(
			LocationId.Cemetery, 
			new Location(LocationId.Cemetery, "Кладбище", 3)
		);
		
		
		locations.Add(
			LocationId.Ruins, 
			new Location(LocationId.Ruins, "Руины", 5)
		);
		
		return locations;
	}
	
	/// <summary>
	/// Each template is built, given its effects, and then registered under its own Id, so every
	/// registered key equals template.Id and a repeated id makes Add throw.
	/// </summary>
	private static Dictionary<int, ActionTemplate> CreateActionTemplates()
	{
		var templates = new Dictionary<int, ActionTemplate>();
		
		var moveTemplate = new ActionTemplate(
			id: 2, name: "Перемещение", 
			ActionSlot.Move, ActionTarget.FreePositionSelfSide, stamina: 10, "Action/Move", "Move/Simple");
		moveTemplate.Effects.Add(
			new ActionTemplate.TemplateMoveEffect(order: 0)
		);
		templates.Add(moveTemplate.Id, moveTemplate);
		
		var restTemplate = new ActionTemplate(
			id: 1, name: "Отдых",
			ActionSlot.Rest, ActionTarget.Self, stamina: 0, "Action/Rest", "Rest/Simple");
		// Restores 40 stamina to the target; inOver false, if passed on as OneRestore.InOver,
		// makes Unit.RecoverStamina stop at the maximum instead of going past it.
		restTemplate.Effects.Add(
			new ActionTemplate.TemplateRestoreEffect(stat: UnitStat.Stamina, area: Area.Target, value: 40, 
				modifier: 0f, inOver: false, extraTargetModifier: 1f, order: 0)
		);
		templates.Add(restTemplate.Id, restTemplate);
		
		var dodgeTemplate = new ActionTemplate(
			id: 3, name: "Уклонение",
			ActionSlot.Dodge, ActionTarget.Self, stamina: 0, "Action/Dodge", "Dodge/Simple");
		// The dodge buff carries a chance of 50, which Unit.TryEvasion compares against a random
		// evasion value on each incoming hit.
		dodgeTemplate.Effects.Add(
			new ActionTemplate.TemplateBuffEffect(
				new DodgeBuff.DodgeTemplate(duration: 1, chanceModifier: 0f, chanceValue: 50), 
				Area.Target, order: 0)
		);
		templates.Add(dodgeTemplate.Id, dodgeTemplate);
		
		
		var swordStrikeTemplate = new ActionTemplate(
			id: 11, name: "Удар мечом",
			ActionSlot.SwordStrike, ActionTarget.FirstLineEnemy, stamina: 40, "Action/SwordStrike", "SwordStrike/Simple");
		swordStrikeTemplate.Effects.Add(
			new ActionTemplate.TemplateDamageEffect(
					damageType: DamageTypes.Slashing, value: 0, modifier: 1.2f,
					Area.Target, Delivery.Strike, order: 0)
		);
		templates.Add(swordStrikeTemplate.Id, swordStrikeTemplate);
		
		var swordParryTemplate = new ActionTemplate(
			id: 13, name:"Парирование", 
			ActionSlot.SwordParry, ActionTarget.Self, stamina: 10, "Action/Parry", "Dodge/Simple");
		// The parry buff is bound to slashing damage; on a successful parry, Unit.TakeDamage
		// returns the buff's Power to its caller instead of applying the hit.
		swordParryTemplate.Effects.Add(
			new ActionTemplate.TemplateBuffEffect(
				new ParryBuff.ParryTemplate(DamageTypes.Slashing, powerModifier: 1f, 
					powerValue: 0, chanceModifier: 0f, chanceValue: 50,
					duration: 1), 
				Area.Target, order: 0)
		);
		templates.Add(swordParryTemplate.Id, swordParryTemplate);
		
		var throwingJarTemplate = new ActionTemplate(
			id: 121, name:"Простой бросок банки", 
			ActionSlot.ThrowingJar, ActionTarget.AnyEnemy, stamina: 15, "", "SwordStrike/Simple");
		// Area.TargetAndNear is expanded by Side.GetExtraTargetUnits into the target's up, down,
		// left and right neighbours, and Inheritable is set through the object initializer.
		throwingJarTemplate.Effects.Add(
			new ActionTemplate.TemplateDamageEffect(
				damageType: DamageTypes.Slashing, value: 0, modifier: 1f,
				Area.TargetAndNear, Delivery.Projectile, order: 0)
			{
				Inheritable = true
			}
		);
		
		var swordStrikeChargeTemplate = new ActionTemplate(
			id: 11001, name: "Заряженный удар мечом",
			ActionSlot.SwordStrike, ActionTarget.FirstLineEnemy, stamina: 45, "", "SwordStrike/ChargeStrike");
		// The charged strike carries two separate damage effects, slashing and energy, in the same
		// Effects list.
		swordStrikeChargeTemplate.Effects.Add(
			new ActionTemplate.TemplateDamageEffect(
				damageType: DamageTypes.Slashing, value: 0, modifier: 1.1f,
				Area.Target, Delivery.Strike, order: 0)
		);
		swordStrikeChargeTemplate.Effects.Add(
			new ActionTemplate.TemplateDamageEffect(
				damageType: DamageTypes.Energy, value: 40, modifier: 1f,
				Area.Target, Delivery.Strike, order: 0)
		);
		templates.Add(swordStrikeChargeTemplate.Id, swordStrikeChargeTemplate);
		
		
		var AnimalBiteTemplate = new ActionTemplate(
			id: 2011001, name: "Укус мухи",
			ActionSlot.Mob, ActionTarget.FirstLineEnemy, stamina: 30, "Action/AnimalBite", "SwordStrike/AnimalBite");
		AnimalBiteTemplate.Effects.Add(
			new ActionTemplate.TemplateDamageEffect(
				damageType: DamageTypes.Piercing, value: 40, modifier: 1f, 
				Area.Target, Delivery.Strike, order: 0)
		);
		AnimalBiteTemplate.Effects.Add(
			new ActionTemplate.TemplateDamageEffect(
				damageType: DamageTypes.Piercing, value: 20, modifier: 1f, 
				Area.Target, Delivery.Strike, order: 0)
		);
		templates.Add(AnimalBiteTemplate.Id, AnimalBiteTemplate);
		
		var AnimalPoisonBiteTemplate = new ActionTemplate(
			id: 2011002, name: "Ядовитый укус",
			ActionSlot.Mob, ActionTarget.AnyEnemy, stamina: 40, "Action/AnimalPoisonBite", "SwordStrike/PoisonBite");
		// Poison damage is not taken as direct damage: Unit.TakeDamage turns it into a
		// PoisonDeBuff with Inner delivery on the target.
		AnimalPoisonBiteTemplate.Effects.Add(
			new ActionTemplate.TemplateDamageEffect(
				damageType: DamageTypes.Poison, value: 50, modifier: 1f, 
				Area.Target, Delivery.Projectile, order: 0)
		);
		templates.Add(AnimalPoisonBiteTemplate.Id, AnimalPoisonBiteTemplate);
		return templates;
	}

	private static Dictionary<int, Equipment> CreateEquipments()
	{
		var equipments = new Dictionary<int, Equipment>();
		
		// Stats are (stat, value) pairs created with target-typed new; the sword is then
		// registered under its Id.
		var longIronSword = new Equipment(
			id: 1, name: "Железный меч", EquipmentCategory.LongSword, EquipmentGroup.PrimaryWeapon,
			stats: new OneStat[] {
				new(EquipmentStat.BasicDamage, 0),
				new(EquipmentStat.BasicDelivery, 0),
				new(EquipmentStat.SlashingDamage, 30),
				new(EquipmentStat.ParryPower, 20),
				new(EquipmentStat.Price, 10)
			});
		equipments.Add(longIronSword.Id, longIronSword);
		
		var longFireSword = new Equipment(
			id: 2, name: "Огненный меч", EquipmentCategory.LongSword, EquipmentGroup.PrimaryWeapon,
			stats: new OneStat[] {
				new(EquipmentStat.BasicDamage, 0),
				new(EquipmentStat.BasicDelivery, 0),
				new(EquipmentStat.SlashingDamage, 50),
				new(EquipmentStat.FireDamage, 20),
				new(EquipmentStat.ParryPower, 50),
				new(EquipmentStat.Price, 50)
			});
		equipments.Add(longFireSword.Id, longFireSword);
		
		var jarWithHolyWater = new Equipment(
			id: 3, name: "Банка со святой водой", EquipmentCategory.Jar, EquipmentGroup.Consumables,
			stats: new OneStat[] {
				new(EquipmentStat.BasicDamage, 7),
				new(EquipmentStat.BasicDelivery, 1),
				new(EquipmentStat.SaintDamage, 50),
				new(EquipmentStat.Price, 1)
			});
		equipments.Add(jarWithHolyWater.Id, jarWithHolyWater);

		return equipments;
	}
	
	/// <summary>
	/// Each Creature gets an id, a race, a display name and an image resource path, and is stored
	/// by Id.
	/// </summary>
	private static Dictionary<int, Creature> CreateCreatures()
	{
		var creatures = new Dictionary<int, Creature>();
		
		var wasp = new Creature(id: 1, CreatureRace.Wasp, "Оса", "Unit/Insect/Wasp");
		creatures.Add(wasp.Id, wasp);
		
		var wolf = new Creature(id: 2, CreatureRace.Wolf, "Волк", "Unit/Animal/Wolf");
		creatures.Add(wolf.Id, wolf);
		
		var rat = new Creature(id: 3, CreatureRace.Rat, "Крыса", "Unit/Animal/Rat");
		creatures.Add(rat.Id, rat);
		
		var armoredRat = new Creature(id: 4, CreatureRace.Rat, "Бронированная крыса", "Unit/Animal/ArmoredRat");
		
		return creatures;
	}

	/// <summary>
	/// Static field initializers run in textual order, once, before the first use of these fields;
	/// the dictionaries are public and mutable and are shared by every caller.
	/// </summary>
	public static Dictionary<int, ActionTemplate> ActionTemplates = CreateActionTemplates();
	
	public static Dictionary<int, Equipment> Equipments = CreateEquipments();

	public static Dictionary<int, Creature> Creatures = CreateCreatures();
	
	public static Dictionary<LocationId, Location> Locations = CreateLocations();
}
