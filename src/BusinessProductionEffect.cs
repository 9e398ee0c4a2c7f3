/*
 * Holds empty Start and Update methods, so the component has no effect.
 */
using SYRIVO.GameShared;
using UnityEngine;

public class BusinessProductionEffect : MonoBehaviour
{
	
	void Start ()
    {
    }
	
	void Update ()
    {
	}
}
