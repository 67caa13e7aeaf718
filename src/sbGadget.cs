using System.Collections.Generic;

/// <summary>
/// The gadgets the player can buy with coins. Init fills the table at start.
/// </summary>
public class sbGadget
{
	public enum Type
	{
		stepBack		// Undoes the last turn in a level
	}

	public static Dictionary<Type, sbGadget> gadgets;

	public int cost;							// Price in coins

	public sbGadget(int cost)
	{
		this.cost = cost;
	}

	public static void Init()
	{
		gadgets = new Dictionary<Type, sbGadget>();
		gadgets.Add(Type.stepBack, new sbGadget(50));
	}
}
