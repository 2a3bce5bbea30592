// Stand-in for the Vignetting image effect of Unity's standard assets, which can't be had here: it only holds its intensity.
using UnityEngine;

public class Vignetting : MonoBehaviour
{
	public float intensity;
}
