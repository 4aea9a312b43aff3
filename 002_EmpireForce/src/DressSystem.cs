/*
 * Shows equipment models on a character by toggling child objects whose names encode a slot and a
 * piece. Init indexes and hides those children. UpdateDress maps the worn items to slots, hides
 * what each slot showed before, and shows the matching piece or the slot's default, tinting it by
 * item level. mEquipedList carries the shown piece for each slot between calls.
 */
using UnityEngine;
using System.Collections.Generic;
using EmpireForce;

public class DressSystem : MonoBehaviour
{
	private const string equipDefaultName 		= "default";
	private const string bobdyExternalPartName 	= "shoulder";
	private const string neckExternalWingName 	= "wing";
	private const string neckExternalShieldName = "dunpai";
	private const string neckExternalPandaName 	= "panda";

	//装备栏有效位置
	private Dictionary<string, Dictionary<string, Transform>> mEquipmentTrans;
	//装备栏已装备位置
	private Dictionary<string, string> mEquipedList;
	
	private AnimControl mAnim;
	private Hero mHero;
	
	
	public void Init()
	{
		Init(transform);
		
		mHero = gameObject.GetComponent<Hero>();
	}

	/// <summary>
	/// A descendant whose name contains "c_" and splits on '_' into exactly three parts is filed by
	/// slot and piece, so "c_head_default" goes under "head" as "default". Every name containing
	/// "c_" is hidden, whether it is indexed or not. A repeated slot and piece keeps the first one
	/// found.
	/// </summary>
	public void Init(Transform transform)
	{
		mEquipedList = new Dictionary<string, string>();
		mEquipmentTrans = new Dictionary<string, Dictionary<string, Transform>>();

		Transform[] allTrans = transform.GetComponentsInChildren<Transform>();
		foreach( Transform trans in allTrans )
		{
			if(trans.name.Contains("c_") == true )
			{
				string[] splits = trans.name.Split('_');
				if( splits.Length == 3 )
				{
					Dictionary<string, Transform> pieceDict = null;
					if( !mEquipmentTrans.TryGetValue(splits[1], out pieceDict) )
					{
						pieceDict = new Dictionary<string, Transform>();
						mEquipmentTrans.Add(splits[1], pieceDict);
					}
						
					if( !pieceDict.ContainsKey(splits[2]) )
					{
						pieceDict.Add(splits[2], trans);
					}
					else
					{
						Debug.LogError("key: " + splits[1] + " value: " + splits[2] + " already exists in dict");
					}
				}
				
				trans.gameObject.SetActive(false);
			}
		}
		
		mAnim = GetComponentInChildren<AnimControl>();
	}

	public void UpdateDress( List<Item> equipList , bool ui = false)
	{
		if(mEquipmentTrans == null)
		{
			Init();
		}

		bool neckforwing = false;
		var nowTime = EFGlobal.ServerTimeStamp;
		Shader whiteShader = null;
		bool showEnhanceEffect = !XCSaveDataManager.instance.configData.hideItemEnchanceEffect;
		
		Dictionary<string, Item> dict = new Dictionary<string, Item>();

		foreach( Item item in equipList )
		{
			// Only equipment is worn (the list also holds cards, and null for an item not in the bag).
			EquipmentConfig data = item != null ? item.ItCf as EquipmentConfig : null;
			if (data == null)
				continue;
			EConfig.Parts part = data.part;
			string partStr = part.ToString();
			if(dict.ContainsKey(partStr)) 
				continue;
			
			// The fourth character of the item code moves a neck item to another slot. '2' sends
			// it to the wing slot and also turns the hero's wing on, '3' and '4' send it to the
			// other two named slots, and any other character leaves it on "neck".
			if(part == EConfig.Parts.neck)
			{
				if(data.item_code[3]=='2')
				{
					partStr = neckExternalWingName;
					neckforwing = true;
				}
				else if(data.item_code[3]=='3')
				{
					partStr = neckExternalShieldName;
				}
				else if(data.item_code[3]=='4')
				{
					partStr = neckExternalPandaName;
				}
			}

			dict.Add(partStr, item);
			
			if(part == EConfig.Parts.body)
			{
				dict.Add(bobdyExternalPartName, item);
			}
		}


		//外装挂点有几个特殊处理。部位是body，必须要让装备也在shoulder挂点上。
		if(mHero != null)
		{
			if(ui)
				mHero.UpdateWing(neckforwing,0.0f);
			else
				mHero.UpdateWing(neckforwing);
		}

		// Every indexed slot is refreshed. A slot with no item, or whose item's equipName has no
		// child there, shows its default piece.
		foreach(KeyValuePair<string, Dictionary<string, Transform>> pair in mEquipmentTrans)
		{
			string partStr = pair.Key;
			Dictionary<string, Transform> partDict = pair.Value;
			
			Transform transform = null;
			
			
			string oldName;
			if(mEquipedList.TryGetValue(partStr, out oldName) )
			{
				if( partDict.TryGetValue(oldName, out transform ) )
				{
					transform.gameObject.SetActive(false);
				}
				mEquipedList.Remove(partStr);
			}
			
			string curr;
			Item equip;
			if(dict.TryGetValue(partStr, out equip))
			{
				curr = (equip.ItCf as EquipmentConfig).equipName;
				if(!partDict.ContainsKey(curr))
				{
					curr = equipDefaultName;
				}
			}
			else
			{
				curr = equipDefaultName;
			}

			if( partDict.TryGetValue(curr, out transform) )
			{
				transform.gameObject.SetActive(true);

				// equip is set here, since a non-default name only comes from an item.
				if( curr != equipDefaultName )
				{
					Renderer renderer = transform.GetComponent<Renderer>();
					Material[] mtrls = renderer.sharedMaterials;
					if(mtrls.Length>0)
					{
						int level = equip.level;
						// Level 10 gives _Bright 0.5, and level 20 or more caps it at 1.
						float f = Mathf.Clamp01( level / 20f );
						mtrls[0].SetFloat("_Bright" , f );
						// When the effect is shown, the level is 25 or more and rif is later than
						// the server time, a second material is added if only one exists; it uses
						// the EF/HeroRif shader and the first material's _MaskTex. Otherwise any
						// extra materials are cut back to the first.
						if(showEnhanceEffect && level >= 25 && (equip as Equipment).rif > nowTime)
						{
							if(mtrls.Length == 1)
							{
								if(whiteShader == null)
									whiteShader = Shader.Find("EF/HeroRif");
								Material whiteMat = new Material(whiteShader);
								whiteMat.mainTexture = mtrls[0].GetTexture("_MaskTex");
								renderer.sharedMaterials = new Material[] {mtrls[0],whiteMat};
							}
						}
						else if(mtrls.Length>1)
						{
							renderer.sharedMaterials = new Material[] {mtrls[0]};
						}

					}
				}
			}
			
			mEquipedList.Add(partStr, curr);
		}
	}

	public void UpdateAnim( string part )
	{
		if(mAnim == null)
		{
			mAnim = GetComponentInChildren<AnimControl>();
			if(mAnim == null)
				return;
		}

		switch(part)
		{
		case "body":
			mAnim.ActionChange( AnimationType.ChangeCloth, false );
			break;
		case "head":
			mAnim.ActionChange( AnimationType.ChangeHead, false );
			break;
		case "weapon":
			mAnim.ActionChange( AnimationType.ChangeWeapon, false );
			break; 
		}
	}

}
