/*
 * Helpers for 2D math: remapping a value linearly between ranges, unit vectors from angles, angles
 * from directions, and random picks drawn from Unity's shared random state.
 */
using UnityEngine;

public static class MathUtil {
  public static float RangeMap( float value, float oldMin, float oldMax, float newMin, float newMax ) // 0.17, 0, 1, 0, .4 == .068
  {
    float oldRange = ( oldMax - oldMin ); // 1
    float newRange = ( newMax - newMin );
    float oldVal = ( value - oldMin ); // .17
    float scale = oldVal / oldRange; // .17
    float newVal = ( newMin + scale * newRange ); // .068
    return newVal;
  }

  public static Vector2 GetPointOnCircle( float radians ) {
    // Angle 0 gives (0, 1) and PI/2 gives (-1, 0), so angles run counterclockwise from +y, while
    // GetAngle measures from +x.
    return new Vector2( -Mathf.Sin( radians ), Mathf.Cos( radians ) );
  }

  public static Vector2 RandomPointOnCircle() {
    float angle = UnityEngine.Random.value * Mathf.PI * 2;
    return GetPointOnCircle( angle );
  }

  public static float GetAngle( Vector2 dir ) {
    return Mathf.Atan2( dir.y, dir.x );
  }


  public static bool CoinFlip() {
    // The integer overload excludes the max, so this returns 0 or 1 with even odds.
    int flip = UnityEngine.Random.Range( 0, 2 );
    return flip == 0;
  }

}
