/*
 * Spawns named effect prefabs at a target object and flips the UV coordinates of four-vertex
 * quads. The shorter ApplyEffects overloads fill in defaults and pass down to the full one: parent
 * is the target, scale is 1 and there is no offset.
 */
using UnityEngine;

public class EffectUtil : MonoBehaviour
{
  public static GameObject[] ApplyEffects(string[] effects, GameObject target)
  {
    return ApplyEffects(effects, target, target);
  }

  public static GameObject[] ApplyEffects(string[] effects, GameObject target, GameObject parent)
  {
    return ApplyEffects(effects, target, parent, 1);
  }

  public static GameObject[] ApplyEffects(string[] effects, GameObject target, GameObject parent, float scale)
  {
    return ApplyEffects(effects, target, parent, scale, new Vector3(0, 0, 0));
  }

  public static GameObject[] ApplyEffects(string[] effects, GameObject target, GameObject parent, float scale, Vector3 locationAdjust)
  {
    // One slot per requested name, filled in input order, so result index i holds the object made
    // for effects[i].
    GameObject[] appliedEffects = new GameObject[effects.Length];
    int count = 0;
    foreach (string effectResource in effects)
    {
      // Effects are looked up by name under PreFabs/Effects in a Resources folder. A name with no
      // matching prefab makes Resources.Load return null.
      GameObject effectPrefab = Resources.Load<GameObject>("PreFabs/Effects/" + effectResource);
      GameObject effectObject = Object.Instantiate(effectPrefab);

      // World position is the target's position plus the offset. For example, a target at (2,0,5)
      // with adjust (0,0,-0.5) gives (2,0,4.5). Setting the parent afterwards keeps this world
      // position.
      effectObject.transform.position = new Vector3(target.transform.position.x + locationAdjust.x, target.transform.position.y + locationAdjust.y, target.transform.position.z + locationAdjust.z);
      effectObject.transform.parent = parent.transform;
      // Scale is set as localScale, so it is relative to the parent's scale.
      effectObject.transform.localScale = new Vector3(scale, scale, scale);
      appliedEffects[count++] = effectObject;
    }

    return appliedEffects;
  } 

  /// <summary>
  /// Sets every U (horizontal) or V (vertical) coordinate that is 1 to 0 and any other value to 1,
  /// so it assumes corner UVs of 0 or 1. For example, (0,1) flipped horizontally becomes (1,1).
  /// </summary>
  public static void FlipQuadUV(bool horzFlip, bool vertFlip, GameObject quad)
  {
    // Get the mesh
    Mesh m = quad.GetComponent<MeshFilter>().mesh;
    // m.uv returns a copy, so the edited array has to be assigned back to the mesh.
    Vector2[] uvs = m.uv;
    if (uvs.Length != 4)
    {
      Debug.Log("Error: not a four vertices mesh");
      return;
    }

    for (int i = 0; i < uvs.Length; i++)
    {
      if (horzFlip)
      {
        if (Mathf.Approximately(uvs[i].x, 1.0f))
        {
          uvs[i].x = 0f;
        }
        else
        {
          uvs[i].x = 1f;
        }
      }

      if (vertFlip)
      {
        if (Mathf.Approximately(uvs[i].y, 1.0f))
        {
          uvs[i].y = 0f;
        }
        else
        {
          uvs[i].y = 1f;
        }
      }
    }
    m.uv = uvs;
  }
}
