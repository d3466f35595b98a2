/*
 * Extension methods that treat a Transform's z rotation as its 2D heading, in degrees.
 */
using UnityEngine;
public static class TransformUtil {
  public static float GetRotation( this Transform t ) {
    return t.eulerAngles.z;
  }
  public static void SetRotation( this Transform t, float degrees ) {
    Vector3 euler = t.eulerAngles;
    euler.z = degrees;
    t.eulerAngles = euler;
  }
  public static void LookIn2D( this Transform t, Vector2 dir ) {
    // A zero vector has no direction, so the rotation is left unchanged.
    if( dir.sqrMagnitude > 0 ) {
      dir.Normalize();
      float radians = MathUtil.GetAngle( dir );
      // Atan2 measures from +x, so the local +x axis ends up facing dir; (0, 1) gives 90 degrees.
      t.SetRotation( radians * Mathf.Rad2Deg );
    }
  }
  public static void LookAt2D( this Transform t, Vector2 pos ) {
    Vector2 dir = pos - new Vector2( t.position.x, t.position.y );
    t.LookIn2D( dir );
  }
}
