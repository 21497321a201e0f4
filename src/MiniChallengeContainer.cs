/*
 * Looks up mini-challenge centres by challenge type and sub ID. Each MCSet ties one type to a
 * parent object, and a lookup searches that parent's children for BaseMiniChallengeCentre
 * components. GetMCTrigger then looks one level further down, for the MiniChallengeTrigger under
 * the centre it found.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BrinoTia
{
	public class MiniChallengeContainer : MonoBehaviour 
	{
		[Serializable]
		public class MCInfo
		{
			public int ID;
			public BaseMiniChallengeCentre MCCentre;
		}
		
		[Serializable]
		public class MCSet
		{
			public UnlockConditionSystemManager.EUnlockCondition MCType;
			public GameObject All_MC;
		}
		
		public List<MCSet> MCSetList;
		
		public BaseMiniChallengeCentre GetMCCentre(UnlockConditionSystemManager.EUnlockCondition theMCType, int theMCSubID)
		{
			// Only the first set whose MCType matches is used; a later set with the same type is
			// never reached.
			MCSet theMCSet = MCSetList.Find(delegate (MCSet data) {return data.MCType == theMCType;});
			
			GameObject theAll_MC = theMCSet.All_MC;
			BaseMiniChallengeCentre[] theMCArray = theAll_MC.GetComponentsInChildren<BaseMiniChallengeCentre>();
			List<BaseMiniChallengeCentre> theMCList = new List<BaseMiniChallengeCentre>(theMCArray);
			// With exactly one centre under the parent, the sub ID is not checked, so that centre
			// comes back for any theMCSubID.
			if (1 < theMCList.Count)
			{
				return theMCList.Find(delegate(BaseMiniChallengeCentre data){return data.MCID == theMCSubID;});
			}
			return theMCList[0];
		}
        
		public MiniChallengeTrigger GetMCTrigger(UnlockConditionSystemManager.EUnlockCondition theMCType, int theMCSubID)
		{
			BaseMiniChallengeCentre theMCCentre = GetMCCentre(theMCType, theMCSubID);
			MiniChallengeTrigger theMCTrigger = theMCCentre.GetComponentInChildren<MiniChallengeTrigger>();
			return theMCTrigger;
		}
	}
}
