/*
 * Holds one combatant's battle state: hit points and stamina stored as deltas from their maximums,
 * a per-round speed budget, buffs, and per-damage-type resists and amplifiers. An attack flows
 * from the attacker's CalcDamage, optionally through CalcCritDamage or CalcExtraDamage, into the
 * target's TakeDamage. There, evasion buffs are tried first, then poison becomes a debuff, and
 * other damage is reduced by resist and subtracted from hit points. Each round starts with
 * StartRound, which resets speed and regains stamina, and each move is bracketed by StartMove and
 * EndMove. These tick buffs, and EndMove also charges speed. The event delegates let the user
 * interface follow changes.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using static Battle;


public class Unit
{

	public Battle Battle {get; private set;}

	public byte Id {get; set;}
	public string Name { get; set; }
	public string Image { get; set; }

	public Position Position { get; set; }
	public Dictionary<DamageTypes, float> BasicResists { get; set; } = new ();
	public Dictionary<DamageTypes, float> BasicAmplifiers { get; set; } = new ();
	/// <summary>
	/// Buffs are ticked in list order by StartMove and EndMove, and TryEvasion tries evasion buffs
	/// in the same order.
	/// </summary>
	public List<IBuff> BuffList = new ();
	public List<BattleAction> Actions {get; set; } = new ();

	public int BasicSpeed { get; set; }
	/// <summary>
	/// Speed already used this round; CurrentSpeed is BasicSpeed minus this, never below zero.
	/// </summary>
	public int SpentSpeed { get; set; }
	public int MovesInRound { get; set; }
	public int CritChance { get; private set; } = 50; 
	public int CritPower { get; private set; } = 500;
	public int CurrentSpeed {
		get => CalcCurrentSpeed(); 
	}
	public Action<int> HealthChange;
	public Action<int> StaminaChange;
	public Action BuffChangedAction;
	public UnitSizes UnitSize {get; set; }

	public Action<OneDamage> TakeDamageAction;
	public Action<OneRestore> TakeRestoreAction;
	public Action<string> TextAnimation;
	public Action DeadAction;

	public bool IsSummoned {get; private set;} = false;
	/// <summary>
	/// For a player of level 5 this gives speed 15 and a base maximum of 650 hit points.
	/// </summary>
	public Unit(Battle battle, byte id, Player player) : this(battle, id, player.Name, player.Image) { // Для игрока
		// SpentSpeed equals BasicSpeed here, so CurrentSpeed is 0 until StartRound resets it.
		BasicSpeed = SpentSpeed = 10 + player.Level;
		maxHpBase = 600 + player.Level * 10;
		Actions = player.GetPlayerBattleActions();
	}
	public Unit(Battle battle, byte id, Creature creature) : this(battle, id, creature.Name, creature.Image) { // Для существа
		BasicSpeed = SpentSpeed = 10;
		maxHpBase = 100;
		Actions = creature.GetCreatureBattleActions();
	}
	public Unit(Battle battle, byte id, string name, string image) {
		this.Battle = battle;
		Id = id;
		Name = name;
		Image = image;
		// Filling every type from Common lets the GetResist and GetAmplifier lookups find a key
		// for each listed damage type.
		foreach (var type in Common.GetDamageTypes()) {
			BasicAmplifiers.Add(type, 1f);
			BasicResists.Add(type, 0f);
		}
	}
	public bool CanUnitMove {
		get
		{
			return true;
		}
	}
	private int CalcCurrentSpeed()
	{
		// For example, BasicSpeed 12 with SpentSpeed 15 clamps to 0 rather than -3.
		return Math.Clamp(BasicSpeed - SpentSpeed, 0, Int32.MaxValue);
	}
	public int GetMaxSpeed()
	{
		return BasicSpeed;
	}
	public void StartRound() 
	{
		SpentSpeed = 0;
		MovesInRound = 0;
		int oldStamina = GetStamina();
		// Non-over recovery, so stamina rises by up to 50 but not past the maximum.
		RecoverStamina(50, false);
		int newStamina = GetStamina();
		LogPanelScript.UnitStartRound(this, oldStamina, newStamina);
	}

	public void StartMove()
	{
		// Finished buffs are collected and removed after the loop, because removing from BuffList
		// inside the foreach would throw.
		var finishedBuffs = new List<IBuff>();
		foreach (var buff in BuffList) 
		{
			buff.StartMove(this);
			if (buff.IsFinished)
			{
				finishedBuffs.Add(buff);
			}
			// Once the unit reaches 0 hit points, the remaining buffs are not ticked.
			if (GetHp() <= 0)
				break;
		}
		foreach (var buff in finishedBuffs)
		{
			RemoveDebuff(buff);
		}
		// Invoked without a null check, so BuffChangedAction must be assigned before moves start.
		BuffChangedAction.Invoke();
	}

	public void EndMove()
	{
		var finishedBuffs = new List<IBuff>();

		foreach (var buff in BuffList) 
		{
			buff.EndMove(this);
			if (buff.IsFinished)
			{
				finishedBuffs.Add(buff);
			}
			if (GetHp() <= 0)
				break;
		}
		foreach (var buff in finishedBuffs)
		{
			RemoveDebuff(buff);
		}
		BuffChangedAction.Invoke();
		// Charges the move's speed cost from Formula and counts the move; this runs after the
		// buffs have ticked.
		SpentSpeed += Formula.MoveSpeedCost(this);
		MovesInRound += 1;
	}


	public List<Battle.UnitBattleAction> GetActions()
	{
		var result = new List<Battle.UnitBattleAction>();
		// The byte index i passed to each UnitBattleAction is the action's position in Actions.
		for (byte i = 0; i < Actions.Count; i++) {
			result.Add(new Battle.UnitBattleAction(i, Actions[i], this));
		}
		return result;
	}
	public bool CheckAccuracy(OneDamage oneDamage)
	{
		bool success = false;
		switch (oneDamage.Delivery)
		{
			case Delivery.Inner:
				success = true;
				break;

			default:
				success = true;
				break;
		}
		if (!success)
			TextAnimation?.Invoke("MISS!");
		return success;
	}

	private EvasionResult TryEvasion(OneDamage oneDamage)
	{
		// Only buffs with a Dodge, Parry or Block status can stop a hit.
		var evasionBuffs = BuffList.OfType<IStatusChanceBuff>().Where(s => s.Status == BuffStatus.Dodge || 
																			s.Status == BuffStatus.Parry  || 
																			s.Status == BuffStatus.Block).ToList();
		if (!evasionBuffs.Any())
			return new EvasionResult(EvasionReason.No, null);

		// One random value is drawn per hit and compared against every evasion buff.
		int randomValue = Battle.ActionRandom.GetEvasionValue(); 
		foreach (var evasion in evasionBuffs)
		{
			// The first buff whose Chance is at least the roll and whose delivery passes
			// Formula.CheckEvasionDelivery wins. With a dodge chance of 50, a roll of 30 dodges,
			// while a roll of 70 moves on to the next buff.
			if (evasion.Chance >= randomValue)
			{
				switch (evasion.Status)
				{
					
					case BuffStatus.Dodge:
						if (Formula.CheckEvasionDelivery(oneDamage.Delivery, EvasionReason.Dodge))
							return new EvasionResult(EvasionReason.Dodge, evasion as IBuff);
						break;

					case BuffStatus.Block:
						if (Formula.CheckEvasionDelivery(oneDamage.Delivery, EvasionReason.Block))
							return new EvasionResult(EvasionReason.Block, evasion as IBuff);
						break;

					case BuffStatus.Parry:
						if (Formula.CheckEvasionDelivery(oneDamage.Delivery, EvasionReason.Parry))
							return new EvasionResult(EvasionReason.Parry, evasion as IBuff);
						break;

					
				}
			}
		}
		return new EvasionResult(EvasionReason.No, null);
	}

	private struct EvasionResult {
		public EvasionReason EvasionReason {get;}
		public IBuff Buff {get;}

		public EvasionResult(EvasionReason evasionReason, IBuff buff) {
			this.EvasionReason = evasionReason;
			this.Buff = buff;
		}
	}

	
	public OneDamage CalcDamage(BattleAction.DamageEffect damageEffect)
	{
				
        // The amplifier comes from this attacking unit's own buffs, so weakening debuffs reduce
        // its outgoing damage.
        return new OneDamage(damageEffect.DamageType, 
            Formula.CalcActionOneDamage(damageEffect, GetAmplifier(damageEffect.DamageType)), 
            damageEffect.Delivery);
    }

	public OneDamage CalcCritDamage(OneDamage oneDamage) {
		return new OneDamage(oneDamage.DamageType,
			Formula.CalcCritDamage(oneDamage.Value, CritPower),
			oneDamage.Delivery);
	}

	public OneDamage CalcExtraDamage(OneDamage oneDamage, float extraModifier) {
		return new OneDamage(oneDamage.DamageType,
			Formula.CalcExtraTargetActionDamage(oneDamage.Value, extraModifier),
			oneDamage.Delivery);
	}
	
	/// <summary>
	/// Logs the restore and invokes TakeRestoreAction, which has no null check, before applying it;
	/// Hp and Stamina are the only supported stats, and any other stat throws.
	/// </summary>
	public void TakeRestore(OneRestore oneRestore)
	{
		LogPanelScript.RecieveRestore(this, oneRestore);
		TakeRestoreAction.Invoke(oneRestore);
		switch (oneRestore.Stat)
		{
			case UnitStat.Hp:
				heal(oneRestore.Value, oneRestore.InOver);
				break;

			
			case UnitStat.Stamina:
				RecoverStamina(oneRestore.Value, oneRestore.InOver);
				break;

			default:
				throw new Exception($"Восстановление для стата {oneRestore.Stat} не определено");
		}
	}
	public void TakeDebuff(IBuff buff, Delivery delivery) {
		LogPanelScript.RecieveBuff(this, buff);
        // The result of Copy() is added, not the passed buff, so one buff object can be handed to
        // several units.
        buff.Copy().AddBuff(this);
		BuffChangedAction?.Invoke();
    }

	public void RemoveDebuff(IBuff buff) {
		LogPanelScript.RemoveBuff(this, buff);
		// List.Remove drops only the first matching entry.
		BuffList.Remove(buff);
	}

    /// <summary>
    /// Returns a value only on a parry, namely the parry buff's Power; dodges, blocks and hits that
    /// land all return null.
    /// </summary>
    public OneDamage? TakeDamage(OneDamage damage, bool isCrit, float critPower) // Тут для таргет и для прочих 
    {
        var checkResult = TryEvasion(damage);
        switch (checkResult.EvasionReason) {
            case EvasionReason.Dodge: {
                TextAnimation?.Invoke($"Dodge");
                return null;
            }

            case EvasionReason.Block: {
                TextAnimation?.Invoke($"Block");
                return null;
            }

            case EvasionReason.Parry: {
                TextAnimation?.Invoke($"Parry");
                return (checkResult.Buff as ParryBuff)?.Power;
            }

            default: {
                // Poison skips immediate damage and resist here; its full value goes into a
                // PoisonDeBuff with Inner delivery.
                if (damage.DamageType == DamageTypes.Poison) {
                    var newPoison = new PoisonDeBuff(new OneDamage(DamageTypes.Poison, damage.Value, Delivery.Inner));
                    TakeDebuff(newPoison, damage.Delivery);
                }

                else {
                    TakeDirectDamage(damage);
                }
                // A critical slashing hit also applies a DecreaseAmplifierDebuff, whether or not
                // the damage was poison.
                if (isCrit) {
                    if (damage.DamageType == DamageTypes.Slashing)
                    {
                        var newDebuff = new DecreaseAmplifierDebuff(1); 
                        TakeDebuff(newDebuff, Delivery.Inner);
                    }
                }
                return null;
            }
        }
    }

    public void TakeDirectDamage(OneDamage oneDamage) // Тут для таргет и для прочих 
	{
		// Resist scales the damage and the result rounds up; 50 damage against a 0.25 resist gives
		// 37.5, which becomes 38.
		int finalValue = Mathf.CeilToInt(oneDamage.Value * (1 - GetResist(oneDamage.DamageType)));
		var resistedDamage = new OneDamage(oneDamage.DamageType, finalValue, oneDamage.Delivery);
		
		int oldHp = GetHp();
		// hpDelta has no lower bound, so overkill keeps accumulating while GetHp reports 0.
		hpDelta -= finalValue;
		LogPanelScript.RecieveDamage(this, resistedDamage, oldHp, GetHp());
		HealthChange?.Invoke(GetHp());
		TakeDamageAction?.Invoke(resistedDamage);
	}

	/// <summary>
	/// Hit points and stamina are stored as deltas from their maximums: a delta of 0 means full,
	/// and negative values are lost points.
	/// </summary>
	private int maxStaminaBase = 100;
	private int maxHpBase;
	private int hpDelta = 0; 

	private int staminaDelta = 0;

	public int GetMaxHp() => maxHpBase + getMaxHpBonus();

	public int GetHp()
	{
		int maxHp = GetMaxHp();
		// Current hit points are the maximum plus the delta, clamped to 0..max; with max 650 and
		// delta -200 this gives 450.
		return Math.Clamp(maxHp + hpDelta, 0, maxHp);
	}

	private int getMaxHpBonus()
	{
		return 0;
	}

	private void onMaxHpChanged(int oldMaxHp)
	{
		int newMaxHp = GetMaxHp();
		
		if (newMaxHp == oldMaxHp)
			return;

		// Keeps the same fraction of health when the maximum changes; old max 100 with delta -40
		// gives 0.6, so a new max of 150 yields 90 and delta -60.
		double hpFraction = (double)(Math.Clamp(oldMaxHp + hpDelta, 0, oldMaxHp)) / oldMaxHp;
		int newCurrentHp = (int)Math.Ceiling(newMaxHp * hpFraction);
		hpDelta = newCurrentHp - newMaxHp;
	}
	
	private void heal(int value, bool isOver)
	{
		// Without isOver, healing stops at full, so delta -10 healed by 30 becomes 0. With isOver
		// it goes to 20, which GetHp still shows as max but which absorbs the next 20 damage. From
		// a delta of -130 on max 100, a heal of 20 still leaves 0 hit points.
		hpDelta = Math.Min(hpDelta + value, isOver ? GetMaxHp() : 0);
		HealthChange?.Invoke(GetHp());
	}

	public int GetMaxStamina() => maxStaminaBase + getMaxStaminaBonus();


	private int getMaxStaminaBonus()
	{
		return 0;
	}

	public int GetStamina()
	{
		var maxStamina = GetMaxStamina();
		return Math.Clamp(maxStamina + staminaDelta, 0, maxStamina);
	}


	/// <summary>
	/// Compares against clamped current stamina; SpendStamina itself has no floor.
	/// </summary>
	public bool CheckStamina(int cost) => cost <= GetStamina();


	public void SpendStamina(int cost)
	{
		staminaDelta -= cost;
		StaminaChange?.Invoke(GetStamina());
	}

	public void RecoverStamina(int amount, bool isOver)
	{
		int maxStamina = GetMaxStamina();
		// Overspending is capped first, so with max 100 a delta of -150 becomes -100, and
		// recovering 50 then leaves 50 stamina.
		staminaDelta = Math.Clamp(staminaDelta, -maxStamina, maxStamina);
		
		if (isOver) 
		{
			staminaDelta = Math.Min(staminaDelta + amount, maxStamina);
		}
		else if (staminaDelta < 0)
		{
			// Non-over recovery applies only while below full and stops at full; a positive delta
			// left by earlier over-recovery is kept unchanged.
			staminaDelta = Math.Min(staminaDelta + amount, 0);
		}
		StaminaChange?.Invoke(GetStamina());
	}

	public float GetResist(DamageTypes type) => BasicResists[type];

	public float GetAmplifier(DamageTypes type)
	{
		// Sums Power times DecreaseValue over every DecreaseAmplifiers buff and returns basic * (1
		// + sum), so a sum of -0.2 turns 1.0 into 0.8. Each such buff is assumed to be a
		// DecreaseAmplifierDebuff.
		var buffs = BuffList.OfType<IStatusBuff>().Where(t => t.Status == BuffStatus.DecreaseAmplifiers);
		var basicValue = BasicAmplifiers[type];
		var modifier = 0f;
		foreach (var buff in buffs)
		{
			if (buff.Status == BuffStatus.DecreaseAmplifiers)
			{
				var actionBuff = buff as DecreaseAmplifierDebuff;
				modifier += actionBuff.Power * actionBuff.DecreaseValue;
			}
		}
		return basicValue + (basicValue * modifier);
	}

	/// <summary>
	/// Side handles only Standard units; its methods throw for the other sizes.
	/// </summary>
	public enum UnitSizes {
        Standard,
        Medium, // 2x2
		Large // 3x3
    }

	
}
