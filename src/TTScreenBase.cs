/*
 * Base for screens that take parameters, which ShowHorseBreedingScreen passes through Init.
 */
using System.Collections;
using UnityEngine;

public class TTScreenBase : MonoBehaviour
{
	public virtual void Init(Hashtable screenParams)
	{
	}
}
