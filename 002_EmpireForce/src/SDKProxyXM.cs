/*
 * Implements the SDK proxy for one Android platform, with login and payment through the Java
 * bridge. Login: DoLogin shows the processing mask and calls the Java Login. CallbackLogin decodes
 * the result and, on success, posts the uid and session to the OpenId URL before handing the uid
 * to EFGlobal. Payment: DoPay creates an order on the game's order server, then passes the order
 * and player details to the Java Pay. Init needs no SDK callback and reports readiness to the
 * splash screen directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CustomPlugins;
using UnityEngine;

public sealed class SDKProxyXM : SDKProxy
{
	
	protected override void CallbackInit(string data)
	{

	}
	
	protected override void CallbackExit(string data)
	{
		EFGlobal.GameQuit(true);
	}
	
	protected override void CallbackLogin(string data)
	{
		Hashtable ht;
		// Code 0 is success, 2 cancels the login, and 3 does nothing here. Anything else is
		// reported as 2000 plus the code; for example, undecodable data gives -50 and so code
		// 1950. On success, a missing uid is reported as 3000 and a missing session as 3001.
		int err = SDKProxy._GetCallbackResult(data, out ht);
		
		switch (err)
		{
		case 0:
			string userId = ht["uid"] as string;
			string sessionid = ht["sess"] as string;
			
			if (string.IsNullOrEmpty(userId)) {
				_LoginError(3000);
				return;
			}
			
			if (string.IsNullOrEmpty(sessionid)) {
				_LoginError(3001);
				return;
			}
			
			StartCoroutine(CheckSession(userId, sessionid));
			break;
		case 2:
			// 取消登录或切换帐号~
			EFGlobal.instance.CancelLogin(string.Empty);
			break;
		case 3:
			// 调用登出成功后的处理
			break;
		default:
			_LoginError(2000 + err);
			break;
		}
	}
	
	protected override void CallbackLogout(string data)
	{
	}
	
	protected override void CallbackPay(string data)
	{
		ProcessingMask.Hide();
		
		Hashtable ht;
		// The mask is hidden before the result is read. Only code 4 is reported, as 3004; every
		// other result, success included, does nothing more.
		int err = SDKProxy._GetCallbackResult(data, out ht);
		
		switch (err)
		{
		case 4:
			_PayError(3000 + err);
			break;
		}
	}
	
	protected override void CallbackExtra(string data)
	{

	}
	
	protected override void DoInit(int err)
	{
		// 无需回调
		SplashScreen.OnSDKInited();
	}
	
	protected override void DoLogin()
	{
		ProcessingMask.Show();
		SDKProxy._CallDefaultMethod("Login");
	}
	
	protected override void DoExit(bool withUI)
	{
		SDKProxy._CallDefaultMethod("Exit");
	}
	
	protected override void DoPay(ShopItemDatabase.ItemTreasure item)
	{
		ProcessingMask.Show();
		StartCoroutine(StartPayOrder(item));
	}
	
	protected override void DoExtraData(string type)
	{
		
	}
	
	/// <summary>
	/// A transport error is shown with its error text. A reply that does not decode to an object
	/// whose "ret" equals "ok" gives 4000. Only after both checks is the uid passed on.
	/// </summary>
	private IEnumerator CheckSession(string uid, string sess)
	{
		WWWForm form = new WWWForm();
		form.AddField("platform", "xiaomi");
		form.AddField("mode", 2);
		form.AddField("session", sess);
		form.AddField("uid", uid);
		WWW www = new WWW(Config.OpenIdUrl, form);
		yield return www;
		
		string err = www.error;
		
		if (!string.IsNullOrEmpty(err))
		{
			_LoginError(err);
			yield break;
		}
		
		Hashtable ht = Json.Decode(www.text) as Hashtable;
		if (ht == null || !"ok".Equals(ht["ret"]))
		{
			_LoginError(4000);
			yield break;
		}
		
		EFGlobal.instance.Get91PassPort(uid);
	}
	
	private IEnumerator StartPayOrder(ShopItemDatabase.ItemTreasure item)
	{
		MePlayerData me = XCPlayerManager.Me;

		// A new GUID in "N" format (32 hex digits, no hyphens) identifies the order. It is sent
		// both to the order server and to the SDK.
		string orderId = Guid.NewGuid().ToString("N");
		
		WWWForm form = new WWWForm();
		form.AddField("transaction_id", orderId);
		form.AddField("goodsInfo", item.Name);
		// Both prices are truncated to int.
		form.AddField("amount", (int)item.orgSale);
		form.AddField("paid_amount", (int)item.nowSale);
		form.AddField("uid", me.GUID);
		form.AddField("site_id", Config.IntSite);
		form.AddField("package_id", ((int)item.Id).ToString());
		form.AddField("sku_unit", 1);
		
		WWW www = new WWW(Config.OrderUrl, form);
		yield return www;
		
		string err = www.error;
		
		if (!string.IsNullOrEmpty(err))
		{
			_PayError(err);
			yield break;
		}
		
		string orderNo = www.text;
		
		// The reply must be an integer. Empty text or "error" gives 1000 and non-numeric text
		// gives 2000; a reply of "450" is sent as amount 450.
		if (string.IsNullOrEmpty(orderNo) || orderNo == "error")
		{
			_PayError(1000);
			yield break;
		}

		int amount;
		if (!int.TryParse(orderNo, out amount))
		{
			_PayError(2000);
			yield break;
		}
				
		Hashtable ht = new Hashtable();
		ht.Add("orderId", orderId);
		ht.Add("packageId", ((int)item.Id).ToString());
		ht.Add("amount", amount);
		ht.Add("balance", me.GetGem().ToString());
		ht.Add("level", me.GetLevel().ToString());
		// partyName is empty for a player without a guild.
		ht.Add("partyName", me.GuildInfo.HasGuild ? me.GuildInfo.GuildName : string.Empty);
		ht.Add("roleName", me.GetNickName());
		ht.Add("roleId", me.DT_ID);
		ht.Add("zoneName", me.SERVER_NAME);
		
		// Json.Encode yields a string here, so _CallDefaultMethod passes it through unchanged.
		SDKProxy._CallDefaultMethod("Pay", Json.Encode(ht));
	}
}
