using UnityEngine;

/// <summary>
/// Goes on a character tagged "male" or "female"; the goat's hit turns it off so only its ragdoll is left.
/// </summary>
public class vypniPostavu : MonoBehaviour
{
    public void vypni()
    {
        gameObject.SetActive(false);
    }
}
