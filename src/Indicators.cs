using UnityEngine;

/// <summary>
/// A group of indicator lights: switches every MaterialSwitcher among its children together.
/// </summary>
public class Indicators : MonoBehaviour
{
    public void activate()
    {
        foreach (MaterialSwitcher ms in GetComponentsInChildren<MaterialSwitcher>())
        {
            ms.activate();
        }
    }

    public void deactivate()
    {
        foreach (MaterialSwitcher ms in GetComponentsInChildren<MaterialSwitcher>())
        {
            ms.deactivate();
        }
    }
}
