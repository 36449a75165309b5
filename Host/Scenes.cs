/*
 * Build creates the root objects of the named scene, with their components and the links between
 * them; an unknown name creates nothing. Each case begins by making a main camera only if none
 * survived from the scene before. The Start scene sets up the long-lived managers, the indicator
 * and the ad and reward objects. Title, Loading, Main and Story each add the few roots their
 * controllers expect.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

// The scenes' roots, as the engine's scene files would hold them: only the objects that no code creates and no view
// holds. Everything else comes from the views under 001_SWorker/Resources.
public static class Scenes
{
	public static void Build(string scene)
	{
		switch (scene) {
		case "Start":
			MainCamera();
			// IDManager is created before ManagerManager so its identifier already exists when the
			// managers start.
			New("IDManager", typeof(IDManager));
			New("ManagerManager", typeof(ManagerManager));
			New("StartBehaviour", typeof(StartBehaviour));
			// IndicatorManager's indicator: a sprite over the screen, in front of every view, whose collider takes the taps.
			var manager = New("IndicatorManager");
			var indicator = Child(manager, "Indicator");
			// z -95 is between the camera at -100 and popups near -79, so the indicator covers
			// every view and stays in front of them.
			indicator.transform.position = new Vector3(0, 0, -95);
			indicator.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Image/Indicator/img1");
			// 6.4 x 11.36 units is the 640 x 1136 px reference screen at 100 px a unit, so the
			// collider takes taps on the whole screen.
			indicator.AddComponent<BoxCollider2D>().size = new Vector2(6.4f, 11.36f);
			indicator.AddComponent<FollowCamera>();
			manager.AddComponent<IndicatorManager>().indicator = indicator;
			New("AD_NoahManager", typeof(AD_NoahManager));
			var facebook = New("FacebookManager");
			facebook.AddComponent<FacebookManager>().objBannerNativeAd = NativeAdView(facebook);
			New("AppAnalyticsManager", typeof(AppAnalyticsManager));
			var ca = New("CARewardManager");
			var back = Child(ca, "Obj_BackApp");
			var reward = ca.AddComponent<CARewardManager>();
			reward.Obj_BackApp = back;
			// Tapping the back button runs the reward manager's close handler.
			back.AddComponent<Button>().onClick.AddListener(reward.OnClose);
			New("InAppBillingManager", typeof(InAppBillingManager));
			var amoad = New("AMoAdIndicator", typeof(AMoAdIndicatorController));
			Child(amoad, "Bt_Close").AddComponent<Button>().onClick.AddListener(amoad.GetComponent<AMoAdIndicatorController>().OnClose);
			// Instantiate names the copy with a "(Clone)" suffix, so it is renamed to be found by
			// its plain name.
			UnityEngine.Object.Instantiate(Resources.Load("CommonScene/StoryManager")).name = "StoryManager";
			break;
		case "Title":
			MainCamera();
			var title = New("Title");
			var tap = Child(title, "Tap");
			var bg = Child(title, "Bt_Bg");
			bg.AddComponent<SpriteRenderer>();
			bg.AddComponent<BoxCollider2D>().size = new Vector2(6.4f, 11.36f);
			// Taps on the background go to the title object, to every IRecieverMessage component
			// on it.
			bg.AddComponent<SpriteButton>().receiver = title;
			tap.AddComponent<Image>();
			title.AddComponent<TitleModel>();
			title.AddComponent<TitleView>().uiImage_Tap = tap.GetComponent<Image>();
			title.AddComponent<TitleController>();
			break;
		case "Loading":
			MainCamera();
			var init = New("Init");
			var splash = Child(init, "Splash");
			splash.AddComponent<SpriteRenderer>();
			init.AddComponent<Init>().Splash = splash;
			New("DataManager", typeof(DataManager));
			New("ExplainManager", typeof(ExplainManager));
			New("BackGroundManager", typeof(BackGroundManager));
			break;
		case "Main":
			// MainCameraSetting is added only to a camera made here, not to one kept from the
			// scene before.
			if (MainCamera()) Camera.main.gameObject.AddComponent<MainCameraSetting>();
			New("SceneCreator", typeof(SceneCreator));
			New("FilterManager", typeof(FilterManager));
			New("SoundManager", typeof(SoundManager));
			New("InputManager", typeof(InputManager));
			New("EventSystem", typeof(UnityEngine.EventSystems.EventSystem));
			break;
		case "Story":
			MainCamera();
			New("SoundManager", typeof(SoundManager));
			New("InputManager", typeof(InputManager));
			break;
		}
	}

	// The banner's native ad view: the texts, images and button that FacebookManager fills by name.
	static GameObject NativeAdView(GameObject parent)
	{
		var view = Child(parent, "BannerNativeAd");
		foreach (var name in new[] { "Text_Title", "Text_SocialContext", "Text_CallToAction", "Text_AdChoice" }) Child(view, name).AddComponent<Text>();
		foreach (var name in new[] { "Image_Icon", "Image_Cover", "Image_AdChoice" }) Child(view, name).AddComponent<Image>();
		Child(view, "Button_1").AddComponent<Button>();
		// The ad view starts hidden; FacebookManager shows it once it has filled it.
		view.SetActive(false);
		return view;
	}

	static GameObject Child(GameObject parent, string name)
	{
		var go = new GameObject(name);
		// The default keeps the world position, which is the origin for a new object, so children
		// start at their parent's world origin.
		go.transform.SetParent(parent.transform);
		return go;
	}

	static GameObject New(string name, params Type[] components)
	{
		var go = new GameObject(name);
		foreach (var type in components) go.AddComponent(type);
		return go;
	}

	// A scene's orthographic camera tagged MainCamera, unless one was kept from the scene before.
	static bool MainCamera()
	{
		// Camera.main finds an enabled camera tagged MainCamera, such as one kept across a scene
		// load.
		if (Camera.main != null) return false;
		var go = new GameObject("Main Camera");
		go.tag = "MainCamera";
		go.transform.position = new Vector3(0, 0, Global.TopZ);
		// Half the view height in units, 1136 / 100 / 2 = 5.68, so the reference screen's height
		// fills the view exactly.
		go.AddComponent<Camera>().orthographicSize = Global.BaseScreenHeight / Global.PixelToUnits / 2;
		return true;
	}
}
