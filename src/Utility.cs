/*
 * Tests whether a heading lies strictly inside a catch range, which wraps through 0 when start
 * exceeds end. For example, 350 to 10 accepts 5. On level 8 every heading is accepted.
 */
using UnityEngine;

public static class Utility
{
    public static bool IsWithinCatchAngle(double degree, double startAngle, double endAngle)
    {
		if(LevelManager.Instance._CurrentLevel == 8) {
			return true;
		}
        return (degree > startAngle && degree < endAngle) || (startAngle > endAngle && (degree > startAngle || degree < endAngle));
    }
}
