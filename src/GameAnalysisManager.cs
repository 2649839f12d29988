/*
 * Reports gameplay, store and progression events to two analytics back ends: an Adjust client held
 * in m_Adjust, which takes named events with string-keyed parameter dictionaries, and
 * TalkingData's static API, which takes event names, small dictionaries and item or currency
 * records. Most public Send methods first check CanSendEvent, fill a dictionary with generic keys
 * such as str0, int0 and double0, and pass it to SendTrackEvent, which adds the played and highest
 * level before sending. InitAnalysis must run before any call that reaches SendTrackEvent, since
 * only InitAdjust creates m_Adjust. Package, character and on-battle snapshots are cached as JSON
 * arrays and rebuilt only when user data marks them dirty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PelviRio;
using SimpleJson;

namespace Garvibex
{
	public class GameAnalysisManager : Singleton<GameAnalysisManager>
	{
		/// <summary>
		/// TalkingData account, built from the UDID in StartTD or SetUserId. It stays null until a
		/// UDID exists, so ChangeName and SendMaxLevelProcesssEvent do nothing before then.
		/// </summary>
		private TDGAAccount m_Account;

		/// <summary>
		/// Created only in InitAdjust. StartAdjust, StopAdjust and SetUserId check it for null, but
		/// SendTrackEvent does not, so every event path depends on InitAnalysis having run.
		/// </summary>
		private com.adjust.sdk.IAdjust m_Adjust;

		/// <summary>
		/// Cached serialisable snapshots for data0, data1 and data2. Null means not built yet; once
		/// built, each is reused across events until its dirty flag in UserDataManager is set
		/// again.
		/// </summary>
		private JsonArray m_PackageObject;
		private JsonArray m_CharacterInfoObject;
		private JsonArray m_OnBttleInfoObject;

		/// <summary>
		/// Read from GameManager on every access, so each event reports the level being played at
		/// the moment it is sent. This is separate from the "mlv" value that RefreshLv takes from
		/// UserLevelData.
		/// </summary>
		private int CurrentLevel
		{
			get
			{
				return Singleton<GameManager>.Instance.CurrentLevel;
			}
		}

		/// <summary>
		/// Uses GetSafeData and returns false with a null name when the id has no item data.
		/// Callers treat false as a reason to skip the TalkingData item call.
		/// </summary>
		bool TryToGetItemName(int itemId, out string itemName)
		{
			ItemData itemData = ItemDataManager.Instance.GetSafeData(itemId);
			if (itemData == null)
			{
				itemName = null;
				return false;
			}
			itemName = itemData.ItemName;
			return true;
		}

		#region 分析时机
		/// <summary>
		/// Resume and pause are mirrored on both back ends: resume reopens the Adjust and
		/// TalkingData sessions, and pause closes them.
		/// </summary>
		public void OnGameResmue()
		{
			StartAnalysis();
		}

		public void OnGamePause()
		{
			StopAnalysis();
		}

		/// <summary>
		/// Destruction closes both sessions in the same way as a pause.
		/// </summary>
		void OnDestroy()
		{
			StopAnalysis();
		}
		#endregion

		#region 分平台服务接口
		/// <summary>
		/// Adjust is set up first, then TalkingData. InitTD simply calls StartTD, so the
		/// TalkingData session is already open after this call, and each later StartAnalysis calls
		/// OnStart again.
		/// </summary>
		public void InitAnalysis()
		{
			InitAdjust();
			InitTD();
		}

		public void StartAnalysis()
		{
			StartAdjust();
			StartTD();
		}

		public void StopAnalysis()
		{
			StopAdjust();
			StopTD();
		}

		/// <summary>
		/// Pushes the UDID to both back ends once it is known. This matters when StartTD ran before
		/// HadUDID was true and left m_Account null. The TalkingData account is replaced only when
		/// TalkingDataGA reports InitOk.
		/// </summary>
		public void SetUserId()
		{
			if (m_Adjust != null)
			{
				m_Adjust.setUserId(Singleton<UserDataManager>.Instance.UserInfoData.UDID);
			}

			if (TalkingDataGA.InitOk)
			{
				m_Account = TDGAAccount.SetAccount(Singleton<UserDataManager>.Instance.UserInfoData.UDID);
				m_Account.SetAccountName(Singleton<UserDataManager>.Instance.UserInfoData.Name);
			}
		}

		/// <summary>
		/// Renames the existing account only; no account is created here.
		/// </summary>
		public void ChangeName()
		{
			if (m_Account != null)
			{
				m_Account.SetAccountName(Singleton<UserDataManager>.Instance.UserInfoData.Name);
			}
		}

		/// <summary>
		/// Builds a "+"-joined list of on-battle character names, sorted by ascending Data.Id with
		/// a selection sort. Example: ids 5, 2, 9 with names A, B, C give "B+A+C". An empty team
		/// gives an empty string.
		/// </summary>
		string GetBattleCharacterNames()
		{
			// Copies the list into a new one, so the swaps below reorder only this copy.
			List<GameCharacterData> characters = new List<GameCharacterData>(Singleton<UserDataManager>.Instance.UserCharacterData.GetAllOnBattleCharacter(true));
			string retName = string.Empty;
			int id = 0;
			int minIndex = 0;
			// Trace for ids 5, 2, 9: at i=0 the scan finds 2 at index 1, appends "B" and swaps to
			// 2, 5, 9. At i=1 the minimum is 5 ("A"), and at i=2 it is 9 ("C").
			for (int i = 0; i < characters.Count; ++i)
			{
				minIndex = i;
				id = characters[minIndex].Data.Id;
				for (int j = i + 1; j < characters.Count; ++j)
				{
					if (id > characters[j].Data.Id)
					{
						minIndex = j;
						id = characters[minIndex].Data.Id;
					}
				}
				// The first name is written without the separator; every later one is prefixed
				// with "+".
				if (i == 0)
				{
					retName = characters[minIndex].Data.Name;
				}
				else
				{
					retName += ("+" + characters[minIndex].Data.Name);
				}
				// Swapping the minimum into slot i makes the next pass scan only the unsorted
				// tail.
				GameCharacterData tmp = characters[i];
				characters[i] = characters[minIndex];
				characters[minIndex] = tmp;
			}
			return retName;
		}

		/// <summary>
		/// Sends a "loading" event tagged start_first. This method keeps no once-only record, so
		/// the caller decides when it counts as first.
		/// </summary>
		public void SendFirstStartLoading()
		{
			if (CanSendEvent())
			{
				Dictionary<string, string> dic = new Dictionary<string, string> ();
				dic.Add("str0", "start_first");
				SendTrackEvent("loading", dic);
				TalkingDataGA.OnEvent("Start_Loading_First");
			}
		}

		/// <summary>
		/// Pairs with SendEndTutorial under the same Adjust event name, told apart by str0. The
		/// TalkingData name embeds the id, e.g. 3 gives "Start_Tutorial_3".
		/// </summary>
		public void SendStartTutorial(int tutorialid)
		{
			if (CanSendEvent())
			{
				Dictionary<string, string> dic = new Dictionary<string, string>();
				dic.Add("str0", "start");
				dic.Add("int0", tutorialid.ToString());
				SendTrackEvent("tutorial", dic);
				TalkingDataGA.OnEvent("Start_Tutorial_" + tutorialid);
			}
		}

		public void SendEndTutorial(int tutorialid)
		{
			if (CanSendEvent())
			{
				Dictionary<string, string> dic = new Dictionary<string, string>();
				dic.Add("str0", "complete");
				dic.Add("int0", tutorialid.ToString());
				SendTrackEvent("tutorial", dic);
				TalkingDataGA.OnEvent("End_Tutorial_" + tutorialid);
			}
		}

		/// <summary>
		/// The flag is cleared on every call and set back to true only when the first-start event
		/// is actually sent. FirstStartLevel then records the level so later attempts are not
		/// first. SendFirstFinishLevel reads the flag. When sending is blocked, the level is not
		/// recorded, so a later attempt can still count as first.
		/// </summary>
		public void SendFirstStartLevel()
		{
			Singleton<GameManager>.Instance.IsPlayerFirstInThisLevel = false;
			if (CanSendEvent() && Singleton<UserDataManager>.Instance.UserLevelData.IsLevelStartFirst(CurrentLevel))
			{
				Dictionary<string, string> dic = new Dictionary<string, string> ();
				dic.Add("str0", "start_first");
				dic.Add("int0", CurrentLevel.ToString());
				SendTrackEvent("level_progression", dic);
				Singleton<GameManager>.Instance.IsPlayerFirstInThisLevel = true;
				Singleton<UserDataManager>.Instance.UserLevelData.FirstStartLevel(CurrentLevel);
				string name = string.Format("Start_Level_{0}_First", CurrentLevel);
				
				TalkingDataGA.OnEvent(name);
			}
		}

		/// <summary>
		/// Runs only after SendFirstStartLevel set the flag in the same level run. The Adjust
		/// parameter uses CurrentLevel, while the TalkingData name uses the levelid argument.
		/// </summary>
		public void SendFirstFinishLevel(int levelid)
		{
			if (CanSendEvent() && Singleton<GameManager>.Instance.IsPlayerFirstInThisLevel)
			{
				Dictionary<string, string> dic = new Dictionary<string, string> ();
				dic.Add("str0", "complete_first");
				dic.Add("int0", CurrentLevel.ToString());
				SendTrackEvent("level_progression", dic);
				string name = string.Format("Finish_Level_{0}_First", levelid);
				TalkingDataGA.OnEvent(name);
			}
		}

		/// <summary>
		/// Session snapshot: cash and coin go in int0/int1 through AddCurrency, energy in int2, and
		/// the package, character and team snapshots in data0 to data2, plus lv/mlv.
		/// </summary>
		public void SendLoginEvent()
		{
			if (CanSendEvent())
			{
				Dictionary<string, string> dic = new Dictionary<string, string>();
				AddCurrency(dic);
				dic.Add("int2", Singleton<UserDataManager>.Instance.UserCurrencyData.Energy.ToString());
				AddPackageDic(dic);
				AddCharacterInfoDic(dic);
				AddOnBattleInfoDic(dic);
				SendTrackEvent("session", dic);
				TalkingDataGA.OnEvent("Event_Login");
			}
		}

		/// <summary>
		/// Sends nothing when GetData finds no item for id. str0 labels the store type. Store types
		/// other than the three listed leave it as an empty string.
		/// </summary>
		public void SendBuyItemEvent(Garvibex.UI.StoreType type, int id, int count, int cost)
		{
			if (CanSendEvent())
			{
				ItemData itemdata = ItemDataManager.Instance.GetData(id);
				if (itemdata != null)
				{
					string typestr = string.Empty;
					if (type == Garvibex.UI.StoreType.Cash)
					{
						typestr = "daily";
					}
					else if (type == Garvibex.UI.StoreType.GiftBox)
					{
						typestr = "package";
					}
					else if (type == Garvibex.UI.StoreType.Item)
					{
						typestr = "item";
					}
					Dictionary<string, string> dic = new Dictionary<string, string>();
					dic.Add("str0", typestr);
					AddCurrency(dic);
					dic.Add("int2", Singleton<UserDataManager>.Instance.UserCurrencyData.DiCash.ToString());
					dic.Add("int3", id.ToString());
					dic.Add("double0", count.ToString());
					SendTrackEvent("purchase", dic);
					Dictionary<string, string> dicTD = new Dictionary<string, string>();
					// The TalkingData dictionary is keyed by item name, with the bought count as
					// its value.
					dicTD.Add(itemdata.ItemName, count.ToString());
					TalkingDataGA.OnEvent("Event_Store_BuyItem", dicTD);
					// The unit price uses integer division, e.g. cost 250 for count 3 is reported
					// as 83 per item.
					TDGAItem.OnPurchase(itemdata.ItemName, count, cost / count);
				}
			}
		}

		/// <summary>
		/// In-battle purchase: str1 carries the UDID, and TalkingData records one unit at the full
		/// cost under the refresh type's name.
		/// </summary>
		public void SendBuyItemInBattleEvent(RefreshLimitArg arg, int cost)
		{
			if (CanSendEvent())
			{
				Dictionary<string, string> dic = new Dictionary<string, string>();
				dic.Add("str0", arg.type.ToString());
				dic.Add("str1", Singleton<UserDataManager>.Instance.UserInfoData.UDID);
				AddCurrency(dic);
				SendTrackEvent("purchase_battle", dic);
				Dictionary<string, object> dicTD = new Dictionary<string, object>();
				// The TalkingData parameter uses a fixed key whose value is the UDID.
				dicTD.Add("次数", Singleton<UserDataManager>.Instance.UserInfoData.UDID);
				TalkingDataGA.OnEvent("Event_Battle_" + arg.type.ToString(), dicTD);

				TDGAItem.OnPurchase(arg.type.ToString(), 1, cost);
			}
		}

		/// <summary>
		/// Same shape as SendBuyItemInBattleEvent, but the purchase type arrives as a string and
		/// names the event directly.
		/// </summary>
		public void SendBuyTimeEvent(string type, int cost)
		{
			if (CanSendEvent())
			{
				Dictionary<string, string> dic = new Dictionary<string, string>();
				dic.Add("str0", type.ToString());
				dic.Add("str1", Singleton<UserDataManager>.Instance.UserInfoData.UDID);
				AddCurrency(dic);
				SendTrackEvent("purchase_times", dic);
				Dictionary<string, object> dicTD = new Dictionary<string, object>();
				dicTD.Add("次数", Singleton<UserDataManager>.Instance.UserInfoData.UDID);
				TalkingDataGA.OnEvent("Event_BuyTime_" + type, dicTD);

				TDGAItem.OnPurchase(type.ToString(), 1, cost);
			}
		}

		/// <summary>
		/// Runs without the CanSendEvent gate. It reports only when the product name matches a
		/// StoreCoinData entry. TalkingData gets the order with its price, the "CNY" currency code,
		/// the coin count and the channel string from PlatFormManager.
		/// </summary>
		public void SendChargeRequestEvent(string orderid, string product)
		{
			StoreCoinData data = StoreCoinDataManager.Instance.GetDataByProductName(product);
			if (data != null)
			{
				string channelstr = string.Empty;

				channelstr = Singleton<PlatFormManager>.Instance.GetChannelType().ToString();
				TDGAVirtualCurrency.OnChargeRequest(orderid, data.ProductName, data.Price, "CNY", data.Count, channelstr);
				Dictionary<string, string> dic = new Dictionary<string, string>();
				dic.Add("str0", "cu1");
				dic.Add("str1", product);
				dic.Add("int1", "0");
				dic.Add("int2", "1");
				dic.Add("int3", orderid);
				dic.Add("double0", data.Price.ToString());
				AddPackageDic(dic);
				AddCharacterInfoDic(dic);
				AddOnBattleInfoDic(dic);
				SendTrackEvent("start_iap", dic);
			}
		}

		/// <summary>
		/// Runs without the CanSendEvent gate. It looks for a pending order whose stored product
		/// name matches. On the first match it records the TalkingData charge success, removes that
		/// order and sets int0 to "0". With no match, orderid stays empty and int0 stays "1".
		/// </summary>
		public void SendChargeSuccessEvent(string productName, int price)
		{
			string orderid = string.Empty;
			string char2 = "1";
			string int2 = string.Empty;
			int2 = "1";
			foreach (KeyValuePair<string, string> kv in Singleton<PlatFormManager>.Instance.ChargeOrderDic)
			{
				if (kv.Value == productName)
				{
					orderid = kv.Key;
					char2 = "0";
					TDGAVirtualCurrency.OnChargeSuccess(orderid);
					// Removing the entry changes the dictionary being enumerated, so the loop must
					// exit right after it; the break does this before the enumerator advances.
					Singleton<PlatFormManager>.Instance.ChargeOrderDic.Remove(kv.Key);
					break;
				}
			}
			Dictionary<string, string> dic = new Dictionary<string, string>();
			dic.Add("str0", "cu1");
			dic.Add("str1", productName);
			dic.Add("int0", char2);
			dic.Add("int1", "0");
			dic.Add("int2", int2);
			dic.Add("int3", orderid);
			dic.Add("double0", price.ToString());
			AddPackageDic(dic);
			AddCharacterInfoDic(dic);
			AddOnBattleInfoDic(dic);
			SendTrackEvent("iap_made", dic);
		}

		/// <summary>
		/// Single store draw: the drawn item's id and count go in int3 and double0, next to current
		/// currency and DiCash.
		/// </summary>
		public void SendCallStoreCallOneEvent(UserItemData data, int cost)
		{
			if (CanSendEvent() && data != null)
			{
				Dictionary<string, string> dic = new Dictionary<string, string>();
				dic.Add("str0", "callone");
				AddCurrency(dic);
				dic.Add("int2", Singleton<UserDataManager>.Instance.UserCurrencyData.DiCash.ToString());
				dic.Add("int3", data.ItemId.ToString());
				dic.Add("double0", data.Count.ToString());
				SendTrackEvent("purchase", dic);
				TalkingDataGA.OnEvent("Event_CallStore_CallOne");
				TDGAItem.OnPurchase("CallOne", 1, cost);
			}
		}

		/// <summary>
		/// Ten-draw: each drawn item becomes a one-key JSON object mapping its item id to its
		/// count, both as strings. The whole array is serialised into data0.
		/// </summary>
		public void SendCallStoreCallTenEvent(List<Garvibex.UI.CallStoreItemData> data, int cost)
		{
			if (CanSendEvent() && data != null)
			{
				JsonArray array = new JsonArray();
				for (int i = 0; i < data.Count; ++i)
				{
					JsonObject obj = new JsonObject();
					obj.Add(data[i].m_ItemData.Data.Id.ToString(), data[i].m_ItemData.Count.ToString());
					array.Add(obj);
				}

				Dictionary<string, string> dic = new Dictionary<string, string>();
				dic.Add("str0", "callten");
				AddCurrency(dic);
				dic.Add("int2", Singleton<UserDataManager>.Instance.UserCurrencyData.DiCash.ToString());
				dic.Add("data0", array.ToString());
				SendTrackEvent("purchase", dic);
				TalkingDataGA.OnEvent("Event_CallStore_CallTen");
				TDGAItem.OnPurchase("CallTen", 1, cost);
			}
		}

		/// <summary>
		/// Same parameter layout as the single draw, under the divination label, and with no
		/// TalkingData purchase record.
		/// </summary>
		public void SendDivinationCallEvent(UserItemData data)
		{
			if (CanSendEvent() && data != null)
			{
				Dictionary<string, string> dic = new Dictionary<string, string>();
				dic.Add("str0", "divcall");
				AddCurrency(dic);
				dic.Add("int2", Singleton<UserDataManager>.Instance.UserCurrencyData.DiCash.ToString());
				dic.Add("int3", data.ItemId.ToString());
				dic.Add("double0", data.Count.ToString());
				SendTrackEvent("purchase", dic);
				TalkingDataGA.OnEvent("Event_Divination_Call");
			}
		}

		/// <summary>
		/// GetDivCardString fills the card description and value. The TalkingData dictionary uses
		/// the description itself as the key.
		/// </summary>
		public void SendDivinationCallCardEvent()
		{
			if (CanSendEvent())
			{
				string desc = string.Empty;
				string value = string.Empty;
				Singleton<UserDataManager>.Instance.UserInfoData.GetDivCardString(out desc, out value);
				Dictionary<string, string> dic = new Dictionary<string, string>();
				dic.Add("str0", "callcard");
				dic.Add("str1", desc);
				dic.Add("str2", value);
				SendTrackEvent("divination", dic);
				Dictionary<string, object> dicTD = new Dictionary<string, object>();
				dicTD.Add(desc, value);
				TalkingDataGA.OnEvent("Event_Divination_CallCard", dicTD);
			}
		}

		/// <summary>
		/// Reports a bought divination card. The TalkingData dictionary carries the card pair and
		/// the cost under a fixed key, and the purchase is recorded as one unit at that cost.
		/// </summary>
		public void SendBuyDivinationCallCardEvent(int cost)
		{
			if (CanSendEvent())
			{
				string desc = string.Empty;
				string value = string.Empty;
				Singleton<UserDataManager>.Instance.UserInfoData.GetDivCardString(out desc, out value);
				Dictionary<string, string> dic = new Dictionary<string, string>();
				dic.Add("str0", "buycard");
				AddCurrency(dic);
				dic.Add("int2", Singleton<UserDataManager>.Instance.UserCurrencyData.DiCash.ToString());
				dic.Add("str1", desc);
				dic.Add("str2", value);
				SendTrackEvent("purchase", dic);
				Dictionary<string, string> dicTD = new Dictionary<string, string>();
				dicTD.Add(desc, value);
				dicTD.Add("金叶消耗", cost.ToString());
				TalkingDataGA.OnEvent("Event_Divination_BuyCard", dicTD);

				TDGAItem.OnPurchase("BuyDivinationCard", 1, cost);
			}
		}

		/// <summary>
		/// Cost items are numbered from 1, so two items produce str1/int1 and str2/int2, while int0
		/// holds the exchange result. The TalkingData side writes through the indexer, so two cost
		/// items with the same name keep only the later count.
		/// </summary>
		public void SendDivinationExchangeEvent(List<UserItemData> cost, int getdivcashcount)
		{
			if (CanSendEvent())
			{
				Dictionary<string, string> dic = new Dictionary<string, string>();
				dic.Add("str0", "exchange");
				dic.Add("int0", getdivcashcount.ToString());
				for (int i = 0; i < cost.Count; ++i)
				{
					dic.Add("str" + (i + 1), cost[i].Data.ItemName);
					dic.Add("int" + (i + 1), cost[i].Count.ToString());
				}
				SendTrackEvent("purchase", dic);
				Dictionary<string, string> dicTD = new Dictionary<string, string>();
				for (int i = 0; i < cost.Count; ++i)
				{
					dicTD[cost[i].Data.ItemName] = cost[i].Count.ToString();
				}
				dicTD.Add("获得占卜币数量", getdivcashcount.ToString());
				TalkingDataGA.OnEvent("Event_Divination_Exchange", dicTD);
			}
		}

		/// <summary>
		/// Reports how many star rewards the currency data currently counts as completed.
		/// </summary>
		public void SendStarQuestProgressEvent()
		{
			if (CanSendEvent())
			{
				int count = Singleton<UserDataManager>.Instance.UserCurrencyData.GetStarRewardCount();
				Dictionary<string, string> dic = new Dictionary<string, string>();
				dic.Add("str0", "progress");
				dic.Add("int0", count.ToString());
				SendTrackEvent("starquest", dic);
				Dictionary<string, string> dicTD = new Dictionary<string, string>();
				dicTD.Add("完成数量", count.ToString());
				TalkingDataGA.OnEvent("Event_StarQuest_Progress", dicTD);
			}
		}

		/// <summary>
		/// Reports the id of the star quest reward being claimed.
		/// </summary>
		public void SendStarQuestGetEvent(int id)
		{
			if (CanSendEvent())
			{
				Dictionary<string, string> dic = new Dictionary<string, string>();
				dic.Add("str0", "getreward");
				dic.Add("int0", id.ToString());
				SendTrackEvent("starquest", dic);
				Dictionary<string, string> dicTD = new Dictionary<string, string>();
				dicTD.Add("完成id", id.ToString());
				TalkingDataGA.OnEvent("Event_StarQuest_GetReward", dicTD);
			}
		}

		/// <summary>
		/// str1 and the TalkingData key both carry the sorted team string from
		/// GetBattleCharacterNames, e.g. "B+A+C", with a value of 1.
		/// </summary>
		public void SendLevelStartEvent()
		{
			if (CanSendEvent())
			{
				string lv = GetBattleCharacterNames();

				Dictionary<string, string> dic = new Dictionary<string, string> ();
				dic.Add("str0", "start");
				dic.Add("str1", lv);
				AddCharacterInfoDic(dic);
				AddOnBattleInfoDic(dic);
				SendTrackEvent("level_progression", dic);
				Dictionary<string, object> dicTD = new Dictionary<string, object>();
				dicTD.Add(lv, 1);
				TalkingDataGA.OnEvent("Start_Level_" + CurrentLevel, dicTD);
			}
		}

		/// <summary>
		/// When the item id has no item data, it returns before any back end is called. Otherwise
		/// the use is reported to both and counted once with TDGAItem.OnUse.
		/// </summary>
		public void SendUseBattleItemEvent(int id)
		{
			if (CanSendEvent())
			{
				string name;
				if (!TryToGetItemName(id, out name))
				{
					return;
				}

				Dictionary<string, string> dic = new Dictionary<string, string>();
				dic.Add("str0", "use");
				dic.Add("int0", CurrentLevel.ToString());
				dic.Add("str1", name.ToString());
				SendTrackEvent("battleitem", dic);
				Dictionary<string, object> dicTD = new Dictionary<string, object>();
				dicTD.Add(name, 1);
				TalkingDataGA.OnEvent("Event_Level_" + CurrentLevel + "_UseBattleItem", dicTD);

				TDGAItem.OnUse(name, 1);
			}
		}

		/// <summary>
		/// Success adds score, stars and, when a reward item is given, its id and count in
		/// double0/double1. Fail adds only str0. Any other end type still sends the snapshots and
		/// levels to Adjust with no str0, and sends nothing to TalkingData.
		/// </summary>
		public void SendLevelEndStateEvent(Garvibex.UI.GameEndType type, int Score, int Star, UserItemData item)
		{
			if (CanSendEvent())
			{
				Dictionary<string, string> dic = new Dictionary<string, string> ();
				
				if (type == Garvibex.UI.GameEndType.Success)
				{
					dic.Add("str0", "complete");
					dic.Add("int2", Score.ToString());
					dic.Add("int3", Star.ToString());
					if (item != null)
					{
						dic.Add("double0", item.Data.Id.ToString());
						dic.Add("double1", item.Count.ToString());
					}
				}
				else if (type == Garvibex.UI.GameEndType.Fail)
				{
					dic.Add("str0", "fail");
				}
				AddCharacterInfoDic(dic);
				AddOnBattleInfoDic(dic);
				SendTrackEvent("level_progression", dic);
				string eventName = string.Empty;
				if (type == Garvibex.UI.GameEndType.Success)
				{
					eventName = "Finish_Level_" + CurrentLevel;
					Dictionary<string, string> dicTD = new Dictionary<string, string>();
					dicTD.Add("获得星数", Star.ToString());
					TalkingDataGA.OnEvent(eventName, dicTD);
				}
				else if (type == Garvibex.UI.GameEndType.Fail)
				{
					eventName = "Fail_Level_" + CurrentLevel;
					TalkingDataGA.OnEvent(eventName);
				}
			}
		}

		/// <summary>
		/// Sends nothing when LevelData for the current level is missing.
		/// </summary>
		public void SendLevelSuccessEvent(int score)
		{
			if (CanSendEvent())
			{
				LevelData leveldata = LevelDataManager.Instance.GetData(CurrentLevel);
				if (leveldata != null)
				{
					int star = 0;
					// The thresholds are strict. With Star1/2/3 at 100/200/300, a score of 301
					// gives 3, 300 gives 2, and 100 gives 0.
					if (score > leveldata.Star3Score)
					{
						star = 3;
					}
					else if (score > leveldata.Star2Score)
					{
						star = 2;
					}
					else if (score > leveldata.Star1Score)
					{
						star = 1;
					}
					Dictionary<string, string> dic = new Dictionary<string, string>();
					dic.Add("str0", "success");
					dic.Add("int2", score.ToString());
					dic.Add("int3", star.ToString());
					AddCharacterInfoDic(dic);
					AddOnBattleInfoDic(dic);
					SendTrackEvent("level_progression", dic);
				}
			}
		}

		/// <summary>
		/// Requires an account as well as the send gate. SetLevel receives 0 when levelId is 0;
		/// otherwise it receives UserLevelData.CurrentLevelIndex, not levelId.
		/// </summary>
		public void SendMaxLevelProcesssEvent(int levelId)
		{
			if (CanSendEvent())
			{
				if (m_Account != null)
				{
					Dictionary<string, string> dic = new Dictionary<string, string>();
					dic.Add("str0", "maxlevel");
					dic.Add("str1", Singleton<UserDataManager>.Instance.UserInfoData.UDID);
					dic.Add("str2", levelId.ToString());
					SendTrackEvent("level_progression", dic);
					Dictionary<string, string> dicTD = new Dictionary<string, string>();
					dicTD.Add(Singleton<UserDataManager>.Instance.UserInfoData.UDID, levelId.ToString());
					TalkingDataGA.OnEvent("Event_Level_Process", dicTD);

					if (levelId == 0)
					{
						m_Account.SetLevel(0);
					}
					else
					{
						m_Account.SetLevel(Singleton<UserDataManager>.Instance.UserLevelData.CurrentLevelIndex);
					}
				}
			}
		}

		/// <summary>
		/// Restart and quit carry only the snapshots and level fields. The TalkingData names embed
		/// the current level, e.g. "Restart_Level_4".
		/// </summary>
		public void SendLevelRestartEvent()
		{
			if (CanSendEvent())
			{
				Dictionary<string, string> dic = new Dictionary<string, string>();
				dic.Add("str0", "restart");
				AddCharacterInfoDic(dic);
				AddOnBattleInfoDic(dic);
				SendTrackEvent("level_progression", dic);
				TalkingDataGA.OnEvent("Restart_Level_" + CurrentLevel);
			}
		}

		public void SendLevelQuitEvent()
		{
			if (CanSendEvent())
			{
				Dictionary<string, string> dic = new Dictionary<string, string>();
				dic.Add("str0", "quit");
				AddCharacterInfoDic(dic);
				AddOnBattleInfoDic(dic);
				SendTrackEvent("level_progression", dic);
				TalkingDataGA.OnEvent("Quit_Level_" + CurrentLevel);
			}
		}

		/// <summary>
		/// Uses the same numbering as the exchange event: reward i goes in str(i+1)/int(i+1), and
		/// int0 holds the level. Rewards with the same name collapse into one TalkingData key.
		/// </summary>
		public void SendLevelRewardEvent(List<UserItemData> data)
		{
			if (CanSendEvent())
			{
				Dictionary<string, string> dic = new Dictionary<string, string>();
				dic.Add("str0", "reward");
				dic.Add("int0", CurrentLevel.ToString());
				for (int i = 0; i < data.Count; ++i)
				{
					dic.Add("str" + (i + 1), data[i].Data.ItemName);
					dic.Add("int" + (i + 1), data[i].Count.ToString());
				}
				SendTrackEvent("level_progression", dic);
				Dictionary<string, string> dicTD = new Dictionary<string, string>();
				for (int i = 0; i < data.Count; ++i)
				{
					dicTD[data[i].Data.ItemName] = data[i].Count.ToString();
				}
				TalkingDataGA.OnEvent("Event_Level_" + CurrentLevel + "_LevelReward", dicTD);
			}
		}

		/// <summary>
		/// Unlike most events, the cost goes in str1, after cash and coin in int0/int1.
		/// </summary>
		public void SendBuyAllEnergyEvent(int cost)
		{
			if (CanSendEvent())
			{
				Dictionary<string, string> dic = new Dictionary<string, string>();
				dic.Add("str0", "buyenergy");
				AddCurrency(dic);
				dic.Add("str1", cost.ToString());
				SendTrackEvent("purchase", dic);
				TalkingDataGA.OnEvent("Event_Energy_BuyEnergy");
				TDGAItem.OnPurchase("BuyAllEnergy", 1, cost);
			}
		}

		/// <summary>
		/// The enemy index is sent as str1 and used as the TalkingData key with a value of 1.
		/// </summary>
		public void SendEnemyDead(int enemyIndex)
		{
			if (CanSendEvent())
			{
				Dictionary<string, string> dic = new Dictionary<string, string>();
				dic.Add("str0", "enemydead");
				dic.Add("str1", enemyIndex.ToString());
				SendTrackEvent("wantedlevel", dic);
				Dictionary<string, object> dicTD = new Dictionary<string, object>();
				dicTD.Add(enemyIndex.ToString(), 1);
				TalkingDataGA.OnEvent("Event_EnemyDead_Wanted", dicTD);
			}
		}

		/// <summary>
		/// TalkingData records a purchase only for a positive cost, so the default 0 reports the
		/// level-up without any spending.
		/// </summary>
		public void SendEnergyLvUpEvent(EnergyLvData data, int cost = 0)
		{
			if (CanSendEvent())
			{
				Dictionary<string, string> dic = new Dictionary<string, string>();
				dic.Add("str0", "energylvup");
				dic.Add("str1", data.Id.ToString());
				AddCurrency(dic);
				SendTrackEvent("purchase", dic);
				Dictionary<string, string> dicTD = new Dictionary<string, string>();
				dicTD.Add("达到上限ID", data.Id.ToString());
				TalkingDataGA.OnEvent("Event_Energy_LvUp", dicTD);

				if (cost > 0)
				{
					TDGAItem.OnPurchase("BuyEnergyLvUp_" + data.Id, 1, cost);
				}
			}
		}

		/// <summary>
		/// Both analytics events are sent before the name lookup. An unknown item id skips only the
		/// TDGAItem.OnUse record.
		/// </summary>
		public void SendUseEnergyItemEvent(int id)
		{
			if (CanSendEvent())
			{
				Dictionary<string, string> dic = new Dictionary<string, string>();
				dic.Add("str0", "useenergyitem");
				dic.Add("str1", id.ToString());
				SendTrackEvent("purchase", dic);
				TalkingDataGA.OnEvent("Event_Energy_UseEnergyItem");

				string name;
				if (!TryToGetItemName(id, out name))
				{
					return;
				}
				TDGAItem.OnUse(name, 1);
			}
		}

		/// <summary>
		/// Reports the block type and learn time when learning starts, keyed by type in
		/// TalkingData.
		/// </summary>
		public void SendCharLvUpEvent(BlockType type, int learntime)
		{
			if (CanSendEvent())
			{
				Dictionary<string, string> dic = new Dictionary<string, string>();
				dic.Add("str0", "startlearn");
				dic.Add("str1", type.ToString());
				dic.Add("str2", learntime.ToString());
				SendTrackEvent("charlvup", dic);
				Dictionary<string, string> dicTD = new Dictionary<string, string>();
				dicTD.Add(type.ToString(), learntime.ToString());
				TalkingDataGA.OnEvent("Event_CharLvUp_StartLearn", dicTD);
			}
		}

		/// <summary>
		/// The purchase name joins type and learn time, e.g. type X with time 30 gives
		/// "CharLvUp_QuickComplete_X_30", so each combination is tracked separately.
		/// </summary>
		public void SendQuickCompleteEvent(BlockType type, int learntime, int cost)
		{
			if (CanSendEvent())
			{
				Dictionary<string, string> dic = new Dictionary<string, string>();
				dic.Add("str0", "quickcomplete");
				dic.Add("str1", type.ToString());
				dic.Add("str2", learntime.ToString());
				AddCurrency(dic);
				SendTrackEvent("charlvup", dic);
				Dictionary<string, string> dicTD = new Dictionary<string, string>();
				dicTD.Add(type.ToString(), learntime.ToString());
				TalkingDataGA.OnEvent("Event_CharLvUp_QuickComplete", dicTD);
				TDGAItem.OnPurchase("CharLvUp_QuickComplete_" + type.ToString() + "_" + learntime.ToString(), 1, cost);
			}
		}

		/// <summary>
		/// Learn reward and level-up reward share the "charlvup" event, with item name and count in
		/// str1/str2, told apart by str0.
		/// </summary>
		public void SendGetLearnRewardEvent(UserItemData data)
		{
			if (CanSendEvent())
			{
				Dictionary<string, string> dic = new Dictionary<string, string>();
				dic.Add("str0", "getlearnreward");
				dic.Add("str1", data.Data.ItemName);
				dic.Add("str2", data.Count.ToString());
				SendTrackEvent("charlvup", dic);
				Dictionary<string, string> dicTD = new Dictionary<string, string>();
				dicTD.Add(data.Data.ItemName, data.Count.ToString());
				TalkingDataGA.OnEvent("Event_CharLvUp_GetLearnReward", dicTD);
			}
		}

		public void SendGetLvUpRewardEvent(UserItemData data)
		{
			if (CanSendEvent())
			{
				Dictionary<string, string> dic = new Dictionary<string, string>();
				dic.Add("str0", "getlvupreward");
				dic.Add("str1", data.Data.ItemName);
				dic.Add("str2", data.Count.ToString());
				SendTrackEvent("charlvup", dic);
				Dictionary<string, string> dicTD = new Dictionary<string, string>();
				dicTD.Add(data.Data.ItemName, data.Count.ToString());
				TalkingDataGA.OnEvent("Event_CharLvUp_GetLvUpReward", dicTD);
			}
		}

		public void SendOnBattleCharacterEvent()
		{

		}

		/// <summary>
		/// Reports the reward id both as str1 and under a fixed TalkingData key.
		/// </summary>
		public void SendGetCharRewardEvent(int rewardid)
		{
			if (CanSendEvent())
			{
				Dictionary<string, string> dic = new Dictionary<string, string>();
				dic.Add("str0", "get");
				dic.Add("str1", rewardid.ToString());
				SendTrackEvent("charreward", dic);
				Dictionary<string, string> dicTD = new Dictionary<string, string>();
				dicTD.Add("完成荣誉id", rewardid.ToString());
				TalkingDataGA.OnEvent("Event_CharReward_Get", dicTD);
			}
		}

		/// <summary>
		/// Reports the seed item id both as str1 and under a fixed TalkingData key.
		/// </summary>
		public void SendWorldTreeUseSeedEvent(int seeditemid)
		{
			if (CanSendEvent())
			{
				Dictionary<string, string> dic = new Dictionary<string, string>();
				dic.Add("str0", "useseed");
				dic.Add("str1", seeditemid.ToString());
				SendTrackEvent("worldtree", dic);
				Dictionary<string, string> dicTD = new Dictionary<string, string>();
				dicTD.Add("使用种子id", seeditemid.ToString());
				TalkingDataGA.OnEvent("Event_WorldTree_UseSeed", dicTD);
			}
		}

		/// <summary>
		/// The count is converted to a string even though the TalkingData dictionary accepts
		/// objects.
		/// </summary>
		public void SendWorldTreeGetFruitEvent(UserItemData data)
		{
			if (CanSendEvent())
			{
				Dictionary<string, string> dic = new Dictionary<string, string>();
				dic.Add("str0", "getreward");
				dic.Add("str1", data.Data.ItemName);
				dic.Add("str2", data.Count.ToString());
				SendTrackEvent("worldtree", dic);
				Dictionary<string, object> dicTD = new Dictionary<string, object>();
				dicTD.Add(data.Data.ItemName, data.Count.ToString());
				TalkingDataGA.OnEvent("Event_WorldTree_GetReward", dicTD);
			}
		}

		/// <summary>
		/// The cost goes in int0 for Adjust, under a fixed TalkingData key, and as a one-unit
		/// purchase record.
		/// </summary>
		public void SendWorldTreeQuickComplete(int cost)
		{
			if (CanSendEvent())
			{
				Dictionary<string, string> dic = new Dictionary<string, string>();
				dic.Add("str0", "quickcomplete");
				dic.Add("int0", cost.ToString());
				SendTrackEvent("worldtree", dic);
				Dictionary<string, object> dicTD = new Dictionary<string, object>();
				dicTD.Add("花费", cost.ToString());
				TalkingDataGA.OnEvent("Event_WorldTree_QuickComplete", dicTD);
				TDGAItem.OnPurchase("WorldTree_QuickComplete", 1, cost);
			}
		}
		#endregion

		#region Adjust 服务

		/// <summary>
		/// Builds the Android Adjust client unconditionally. It then reports launch with production
		/// environment and Info logging, and sets the collection URL, the channel from
		/// PlatFormManager, the build version, the app name and the current UDID.
		/// </summary>
		private void InitAdjust()
		{
			m_Adjust = new com.adjust.sdk.AdjustAndroid();

			string channelType = "VALTEFEN";
			channelType = Singleton<PlatFormManager>.Instance.GetChannelTypeString();

			com.adjust.sdk.Util.Environment environment = com.adjust.sdk.Util.Environment.Production;
			com.adjust.sdk.Util.LogLevel logType =com.adjust.sdk.Util.LogLevel.Info;
			string logurl = string.Empty;
			logType = com.adjust.sdk.Util.LogLevel.Info;
			environment = com.adjust.sdk.Util.Environment.Production;
			logurl = "http://bi-release.analytics.example:8881";

			m_Adjust.appDidLaunch("Garvibex", environment, logType, true);
			m_Adjust.setUrl(logurl);
			m_Adjust.setChannel(channelType);
			m_Adjust.setVersion(BuildUtility.GetGameVersion());
			m_Adjust.setAppName("Garvibex");
			m_Adjust.setUserId(Singleton<UserDataManager>.Instance.UserInfoData.UDID);
		}

		/// <summary>
		/// Both wrappers check for a null client, so pause or resume before InitAnalysis does
		/// nothing on the Adjust side.
		/// </summary>
		private void StartAdjust()
		{
			if (m_Adjust != null)
			{
				m_Adjust.onResume();
			}
		}

		private void StopAdjust()
		{
			if (m_Adjust != null)
			{
				m_Adjust.onPause();
			}
		}

		/// <summary>
		/// RefreshLv uses Add, so a dictionary can pass through here only once, and callers must
		/// not set lv or mlv themselves, or Add throws.
		/// </summary>
		private void SendTrackEvent(string eventname, Dictionary<string, string> parma)
		{
			RefreshLv(parma);
			m_Adjust.trackEvent(eventname, parma);
		}

		private void SendTrackEvent(int cents, string eventname, Dictionary<string, string> parma)
		{
			RefreshLv(parma);
			m_Adjust.trackRevenue(cents, eventname, parma);
		}

		/// <summary>
		/// lv is the level being played, read through CurrentLevel. mlv is
		/// UserLevelData.CurrentLevel from saved progress.
		/// </summary>
		private void RefreshLv(Dictionary<string, string> parma)
		{
			parma.Add("lv", CurrentLevel.ToString());
			parma.Add("mlv", Singleton<UserDataManager>.Instance.UserLevelData.CurrentLevel.ToString());
		}

		/// <summary>
		/// Writes through the indexer, so it replaces any int0/int1 already present, but a later
		/// Add of either key in the same dictionary would throw.
		/// </summary>
		private void AddCurrency(Dictionary<string, string> parma)
		{
			parma["int0"] = Singleton<UserDataManager>.Instance.UserCurrencyData.Cash.ToString();
			parma["int1"] = Singleton<UserDataManager>.Instance.UserCurrencyData.Coin.ToString();
		}

		/// <summary>
		/// Rebuilds the package snapshot when the package is marked dirty or none exists yet. Each
		/// entry maps an item id to its count, and clearing the dirty flag lets later events reuse
		/// the cached array.
		/// </summary>
		private void AddPackageDic(Dictionary<string, string> parma)
		{
			if (Singleton<UserDataManager>.Instance.UserPackageData.IsPackageDirty || m_PackageObject == null)
			{
				List<UserItemData> PackageList = Singleton<UserDataManager>.Instance.UserPackageData.Package;
				m_PackageObject = new JsonArray();
				for (int i = 0; i < PackageList.Count; ++i)
				{
					JsonObject obj = new JsonObject();
					obj.Add(PackageList[i].Data.Id.ToString(), PackageList[i].Count);
					m_PackageObject.Add(obj);
				}
				Singleton<UserDataManager>.Instance.UserPackageData.IsPackageDirty = false;
			}
			parma.Add("data0", m_PackageObject.ToString());
		}

		/// <summary>
		/// Lists every usable character from CharacterDataManager. Characters the user does not own
		/// are represented by a fresh GameCharacterData and marked locked "1".
		/// </summary>
		private void AddCharacterInfoDic(Dictionary<string, string> parma)
		{
			if (Singleton<UserDataManager>.Instance.UserCharacterData.CharacterDataIsDirty || m_CharacterInfoObject == null)
			{
				m_CharacterInfoObject = new JsonArray();
			    List<int> characterList = CharacterDataManager.Instance.GetAllCanUseCharacter();
			    for (int i = 0; i < characterList.Count; ++i)
			    {
			        GameCharacterData data = Singleton<UserDataManager>.Instance.UserCharacterData.GetCharacterHad(characterList[i]);
					string locked = "0";
			        if (data == null)
			        {
			            data = new GameCharacterData(characterList[i]);
						locked = "1";
			        }
					JsonObject obj = new JsonObject();
					obj.Add("id", data.DataId);
					// The config flag alone is not enough; the runtime type check guards the cast
					// below.
					if (data.Data.IsHero && data is HeroData)
					{
						HeroData hdata = (HeroData)data;
						// E.g. two AddBlockType entries and progress 3 give level 23.
						int level = hdata.AddBlockType.Count * 10 + (int)hdata.LearnProgress;
						obj.Add("level", level.ToString());
					}
					else
					{
						obj.Add("level", "0");
					}
					obj.Add("weapon_id", data.WeaponId.ToString());
					obj.Add("skin_id", data.EquipId.ToString());
					obj.Add("locked", locked);
					m_CharacterInfoObject.Add(obj);
			    }
				// Clearing the flag means later events reuse this array until the character data
				// is marked dirty again.
				Singleton<UserDataManager>.Instance.UserCharacterData.CharacterDataIsDirty = false;
			}
			parma.Add("data1", m_CharacterInfoObject.ToString());
		}

		/// <summary>
		/// Team member ids as strings, in the order the user data returns them, unsorted, unlike
		/// GetBattleCharacterNames.
		/// </summary>
		private void AddOnBattleInfoDic(Dictionary<string, string> parma)
		{
			if (Singleton<UserDataManager>.Instance.UserCharacterData.OnBattleInfoIsDirty || m_OnBttleInfoObject == null)
			{
				m_OnBttleInfoObject = new JsonArray();
				List<GameCharacterData> cData = Singleton<UserDataManager>.Instance.UserCharacterData.GetAllOnBattleCharacter(true);
				for (int i = 0; i < cData.Count; ++i)
				{
					m_OnBttleInfoObject.Add(cData[i].DataId.ToString());
				}
				Singleton<UserDataManager>.Instance.UserCharacterData.OnBattleInfoIsDirty = false;
			}
			parma.Add("data2", m_OnBttleInfoObject.ToString());
		}
		#endregion

		#region TD 服务

		private void InitTD()
		{
			StartTD();
		}

		/// <summary>
		/// The channel string from PlatFormManager replaces the literal default before OnStart. The
		/// account is set only when a UDID already exists; otherwise SetUserId must do it later.
		/// </summary>
		private void StartTD()
		{
			string channelType = "VALTEFEN";
			channelType = Singleton<PlatFormManager>.Instance.GetChannelTypeString();

			TalkingDataGA.OnStart("YOUR_TALKINGDATA_APP_ID", channelType);
			if (Singleton<UserDataManager>.Instance.UserInfoData.HadUDID())
			{
				m_Account = TDGAAccount.SetAccount(Singleton<UserDataManager>.Instance.UserInfoData.UDID);
				m_Account.SetAccountName(Singleton<UserDataManager>.Instance.UserInfoData.Name);
			}
		}

		private void StopTD()
		{
			TalkingDataGA.OnEnd();
		}
		#endregion

		/// <summary>
		/// All three must hold: the network is reachable, UserDataManager has finished init, and a
		/// UDID exists. When any fails, the event is simply not sent.
		/// </summary>
		private bool CanSendEvent()
		{
			bool ret = false;
			if (Application.internetReachability != NetworkReachability.NotReachable && Singleton<UserDataManager>.Instance.InitOk && Singleton<UserDataManager>.Instance.UserInfoData.HadUDID())
			{
				ret = true;
			}
			return ret;
		}
	}
}
