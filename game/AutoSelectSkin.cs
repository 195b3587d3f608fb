/*
 * On start, applies the skin named SkinStandalone to the skeleton of this object's
 * SkeletonAnimation.
 */
using UnityEngine;
using Spine;

public class AutoSelectSkin : MonoBehaviour
{
    #region Public Variables
    public string SkinStandalone;
    public string SkinXboxOne;
    public string SkinPs4;
    #endregion

    #region Private Variables
    SkeletonAnimation spine;
    #endregion

	public void Start()
	{
		spine = GetComponent<SkeletonAnimation>();
		spine.skeleton.SetSkin(SkinStandalone);		
	}
}
