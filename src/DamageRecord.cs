using System.Collections.Generic;

/// <summary>
/// Damage the player took in a race, per owner name, and who wrecked the car.
/// </summary>
public class DamageRecord
{
	public string Killer = string.Empty;
	private Dictionary<string, int> record = new Dictionary<string, int>();

	public void addDamage(string owner, int damage)
	{
		int total;
		record.TryGetValue(owner, out total);
		record[owner] = total + damage;
	}

	public Dictionary<string, int> getRecord()
	{
		return record;
	}
}
