/*
 * Static helpers for angles and colors. NormalizeAngle wraps degrees into the range (-180, 180].
 * Angle returns a signed angle in degrees. HexStringToColor turns an RRGGBB string into an opaque
 * Color.
 */
using System.Globalization;

using UnityEngine;

public class GameUtil
{
	public static float NormalizeAngle(float angle)
	{
		while (angle > 180f)
			angle -= 360f;
		while (angle <= -180f)
			angle += 360f;
		return angle;
	}

	public static float Angle(Vector2 to)
	{
		return Angle(Vector2.right, to);
	}

	public static float Angle(Vector2 from, Vector2 to)
	{
		Vector3 cross = Vector3.Cross(from, to);
		float angle = Vector2.Angle(from, to);
		// Vector2.Angle is unsigned, from 0 to 180, so the z of the cross product supplies the
		// sign. Right to up gives +90, and right to down gives -90.
		return cross.z > 0 ? angle : -angle;
	}

	/// <summary>
	/// Converts a Hex string (6 digits hex string) to Color (UnityEngine.Color).
	/// </summary>
	/// <returns>The color.</returns>
	/// <param name="hexstring">Hextring.</param>
	public static Color HexStringToColor(string hexstring)
	{
		if (hexstring.StartsWith("#"))
			hexstring = hexstring.Substring(1);

		if (hexstring.StartsWith("0x"))
			hexstring = hexstring.Substring(2);

		// One leading "#" or "0x" has already been removed, so any length other than six returns
		// white.
		if (hexstring.Length != 6)
			return Color.white;

		byte r = byte.Parse(hexstring.Substring(0, 2), NumberStyles.HexNumber);
		byte g = byte.Parse(hexstring.Substring(2, 2), NumberStyles.HexNumber);
		byte b = byte.Parse(hexstring.Substring(4, 2), NumberStyles.HexNumber);
		return new Color32(r, g, b, 0xff);
	}
}
