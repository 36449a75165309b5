// Stand-in for the Noah SDK (NoahUnity): connects, shows banners/videos/offer wall as log lines, and answers through UnitySendMessage to the "Noah" object.
using System;
using System.Collections;
using System.Text.Json;
using UnityEngine;

namespace NoahUnity
{
	public interface NoahHandlerInterface
	{
		void OnConnect(string arg);
		void OnCommit(string arg);
		void OnGUID(string arg);
		void OnBannerView(string arg);
		void OnOffer(string arg);
	}

	public class Noah
	{
		public enum ResultState { Unconnected, Failure, Success, Ok, Close, Change, CommitOver, Mismatching, LackOfPoint }
		public enum ResultGlossomState { VideoIsRadey, VideoIsNotRadey, VideoStartPlay, VideoFinish, VideoRewardSuccess, VideoRewardNotSuccess }
		public enum BannerSize { SizeStandard, SizeStandardFillParentWidth }
		public enum BannerEffect { EffectUp, EffectDown }
		public enum Orientation { Portrait }
		public enum StoreType { GOOGLE_PLAY }

		const string HANDLER = "Noah";
		public static readonly Noah Instance = new Noah();

		public static ResultState ConvertResultState(int result) { return (ResultState)result; }

		static void Answer(string method, ResultState result)
		{
			NativeCallbacks.Send(HANDLER, method, "{\"result\":\"" + (int)result + "\"}");
		}

		static Hashtable Glossom(ResultGlossomState result, string zoneId)
		{
			Hashtable h = new Hashtable();
			h["result"] = result.ToString();
			h["zoneId"] = zoneId;
			return h;
		}

		public void SetDebugMode2(bool debug) { }
		/// <summary>
		/// Connect answers Success whatever keys are given and makes no network call; the result
		/// reaches the "Noah" object's OnConnect on a later frame.
		/// </summary>
		public void Connect(string consumerKey, string secretKey, string actionId, object a, object b) { Answer("OnConnect", ResultState.Success); }
		public void Connect(string consumerKey, string secretKey, string actionId, object a, object b, StoreType store) { Connect(consumerKey, secretKey, actionId, a, b); }
		public void SetGUID(string guid, object a) { Answer("OnGUID", ResultState.Success); }
		public void Suspend() { }
		public void Resume() { }
		public void Close() { }

		public Vector2 GetBannerSize(BannerSize size)
		{
			return size == BannerSize.SizeStandardFillParentWidth ? new Vector2(Screen.width, Screen.width * 50f / 320f) : new Vector2(320f, 50f);
		}
		public void SetBannerEffect(BannerEffect effect) { }
		public void ShowBannerView(BannerSize size, float x, float y, object a)
		{
			Debug.Log("[ad] noah banner");
			Answer("OnBannerView", ResultState.Success);
		}
		public void CloseBanner() { Answer("OnBannerView", ResultState.Close); }

		public bool GetOfferFlag() { return true; }
		public void Offer(string guid, Orientation orientation, object a)
		{
			Debug.Log("[ad] noah offer wall");
			Answer("OnOffer", ResultState.Close);
		}

		public void NoahGlossomAddTestDevice(string id) { }
		public void NoahGlossomSetUserIdentifier(string id) { }
		public void NoahGlossomConfigureWithAppId(string appId, int count, string[] zoneIds, Action<Hashtable> availabilityChange)
		{
			string zone = zoneIds != null && zoneIds.Length > 0 ? zoneIds[0] : string.Empty;
			NativeCallbacks.Post(() => availabilityChange(Glossom(ResultGlossomState.VideoIsRadey, zone)));
		}
		/// <summary>
		/// No video plays here, unlike the SDK, where these callbacks follow the video's playback.
		/// The start, finish and reward callbacks are all queued at once, so the same
		/// NativeCallbacks update runs all three in that order.
		/// </summary>
		public void NoahGlossomShowRewardVideo(string zoneId, Action<Hashtable> play, Action<Hashtable> reward)
		{
			Debug.Log("[ad] noah reward video " + zoneId);
			NativeCallbacks.Post(() => play(Glossom(ResultGlossomState.VideoStartPlay, zoneId)));
			NativeCallbacks.Post(() => play(Glossom(ResultGlossomState.VideoFinish, zoneId)));
			NativeCallbacks.Post(() => reward(Glossom(ResultGlossomState.VideoRewardSuccess, zoneId)));
		}
	}

	public static class NewJSON
	{
		// JSON objects -> Hashtable, arrays -> ArrayList, numbers -> double; null when the text is no JSON.
		public static object JsonDecode(string json)
		{
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json)) return ToObject(doc.RootElement);
			}
			catch (Exception)
			{
				return null;
			}
		}

		static object ToObject(JsonElement e)
		{
			switch (e.ValueKind)
			{
			case JsonValueKind.Object:
				Hashtable h = new Hashtable();
				foreach (JsonProperty p in e.EnumerateObject()) h[p.Name] = ToObject(p.Value);
				return h;
			case JsonValueKind.Array:
				ArrayList l = new ArrayList();
				foreach (JsonElement i in e.EnumerateArray()) l.Add(ToObject(i));
				return l;
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.Number: return e.GetDouble();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
			}
		}
	}
}
