/*
 * On entering its state, this PlayMaker action destroys every SpawnPool registered in
 * PoolManager.Pools, along with their instances and GameObjects, then finishes immediately.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using PathologicalGames;

namespace HutongGames.PlayMaker.Actions {
	
	[ActionCategory("Path-o-logical/Pool Manager 2")]
	[HelpUrl("https://hutonggames.fogbugz.com/default.asp?W844")]
	[Tooltip("Destroys ALL SpawnPool in PoolManager.Pools including all instances and references as well as the GameObjects")]
	public class PmtDestroyAllPools : FsmStateAction
	{

		public override void OnEnter()
		{
            PoolManager.Pools.DestroyAll();
            Finish();
        }
	}
}
