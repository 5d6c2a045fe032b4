/*
 * Swaps one material slot of this object's renderer between an active and an inactive material. It
 * also runs in edit mode, so the chosen state shows in the editor. Start forces the slot to match
 * is_active, and later calls only act when the state actually changes.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MaterialSwitcher : MonoBehaviour 
{
	public Material mat_active;
	public Material mat_inactive;
  public int material_slot = 0;

  bool dbglog = false;

	public bool is_active = false;

	void Start()
	{
		if (is_active)
			activate(true);
		else
			deactivate(true);
	}


	public void deactivate(bool force = false)
	{
		if (is_active || force) {
			change_material_for (transform, mat_inactive);
			is_active = false;
		}
	}

	public void activate(bool force = false)
	{
    if (! is_active || force)
    {
      if (dbglog) Debug.Log("------------------------------------- ACTIVATE ----------------------------");
      change_material_for(transform, mat_active);
      is_active = true;
    }
	}

	bool change_material_for(Transform child, Material mat)
	{
    if (dbglog)
    {
      Debug.Log("change mat from " + child.GetComponent<Renderer>().sharedMaterials[material_slot].name + " to " + (mat.name) + "?");
    }

    // The comparison is by material name, so a different material with the same name counts as
    // already set.
    if (child.GetComponent<Renderer> ().sharedMaterials [material_slot].name != mat.name)
    {
      if (dbglog) Debug.Log ("MaterialSwitcher-YES!!!");

			// The sharedMaterials getter returns a copy of the array, so the slot is changed on
			// that copy and the array is assigned back.
			var mats = child.GetComponent<Renderer> ().sharedMaterials;
			mats [material_slot] = mat;

			child.GetComponent<Renderer> ().sharedMaterials = mats;

			return true;
		}

		return false;
	}

}
