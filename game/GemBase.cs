/*
 * Base class for gems that carry a type tag; ApplyGem does nothing unless a subclass overrides it.
 */
using UnityEngine;
using Structs;

public class GemBase : MonoBehaviour {
	public GemType Type;	
	
	public virtual void ApplyGem () {
		
	}
}
