// Stand-in for the Android plug-in's AdMob API: banners with an id and a shown or hidden state, and the
// init and targeting settings, kept in memory; each call is printed as an "[admob] ..." line.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GADBannerSize { BANNER }
public enum GoogleGender { Unknown, Male, Female }
public enum AndroidMonth { JANUARY, FEBRUARY, MARCH, APRIL, MAY, JUNE, JULY, AUGUST, SEPTEMBER, OCTOBER, NOVEMBER, DECEMBER }

public class GoogleMobileAdBanner
{
	public int id;
	public bool IsShown = true;

	public void Show() { IsShown = true; AndroidAdMobController.Print("banner " + id + " Show"); }
	public void Hide() { IsShown = false; AndroidAdMobController.Print("banner " + id + " Hide"); }
	public void Refresh() => AndroidAdMobController.Print("banner " + id + " Refresh");
}

public class AndroidAdMobController
{
	public static AndroidAdMobController instance { get; private set; } = new AndroidAdMobController();

	// What the game set, as recorded.
	public string adUnitId, birthday;
	public GoogleGender gender;
	public bool childDirected;
	public readonly List<string> keywords = new List<string>();
	public readonly Dictionary<int, GoogleMobileAdBanner> banners = new Dictionary<int, GoogleMobileAdBanner>();
	int lastId;

	/// <summary>
	/// No ad is loaded or drawn here, unlike the plug-in, which fetches ads from AdMob. Each call
	/// is only written to the console and to Host.serviceCalls.
	/// </summary>
	internal static void Print(string call)
	{
		Console.WriteLine("[admob] " + call);
		Host.serviceCalls.Add("[admob] " + call);
	}

	internal static void Reset() => instance = new AndroidAdMobController();

	public void Init(string adUnitId) { this.adUnitId = adUnitId; Print("Init " + adUnitId); }
	public void SetGender(GoogleGender gender) { this.gender = gender; Print("SetGender " + gender); }
	public void AddKeyword(string keyword) { keywords.Add(keyword); Print("AddKeyword " + keyword); }
	public void SetBirthday(int year, AndroidMonth month, int day) { birthday = year + " " + month + " " + day; Print("SetBirthday " + birthday); }
	public void TagForChildDirectedTreatment(bool tag) { childDirected = tag; Print("TagForChildDirectedTreatment " + tag); }

	public GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size)
	{
		var banner = new GoogleMobileAdBanner { id = ++lastId };
		banners[banner.id] = banner;
		Print("CreateAdBanner " + anchor + " " + size + " -> " + banner.id);
		return banner;
	}

	public void DestroyBanner(int id)
	{
		banners.Remove(id);
		Print("DestroyBanner " + id);
	}
}
