/*
 * Lists the nine damage types in a fixed order, returning a new list on each call for code that
 * iterates every type.
 */
using System.Collections.Generic;

public class Common
{
	public static List<DamageTypes> GetDamageTypes()
	{
		return new List<DamageTypes>
		{
			DamageTypes.Slashing,
			DamageTypes.Piercing,
			DamageTypes.Crushing,
			DamageTypes.Fire,
			DamageTypes.Energy,
			DamageTypes.Ice,
			DamageTypes.Poison,
			DamageTypes.Saint,
			DamageTypes.Dark
		};
	}
}
