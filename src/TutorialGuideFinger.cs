using UnityEngine;

/// <summary>
/// A tutorial finger object; ClientViewState destroys the one it shows on Reset.
/// </summary>
public class TutorialGuideFinger : MonoBehaviour
{
}
