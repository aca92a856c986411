/*
 * Integer grid coordinate that truncates its float inputs and compares by value, plus the axis
 * enum that steers row and column slides.
 */
using UnityEngine;

public class IntVector2 : Object {
	
	public int x, y;

	public IntVector2 (float x, float y)
	{
		// The cast truncates toward zero, so 2.9 becomes 2 and -0.7 becomes 0.
		this.x = (int)x;
		this.y = (int)y;
	}

	public override string ToString()
	{
		return string.Format("({0}, {1})", x, y);
	}

	public override bool Equals (object o)
	{
		// Field equality lets List.Contains find a coordinate that is a different instance.
		return this.x == ((IntVector2)o).x && this.y == ((IntVector2)o).y;
	}

	public override int GetHashCode ()
	{
		return base.GetHashCode ();
	}

	public static bool operator ==(IntVector2 lhs, IntVector2 rhs)
	{
		return lhs.x == rhs.x && lhs.y == rhs.y;
	}

	public static bool operator !=(IntVector2 lhs, IntVector2 rhs)
	{
		return lhs.x != rhs.x || lhs.y != rhs.y;
	}
}

public enum Axis
{
	X,
	Y,
	Unspecified
}
