// Stand-in for the news/cross-promotion plug-in and its server: one blank banner with a link; the news page itself never opens. Written from this project's callers.
using UnityEngine;

namespace News
{
	public enum GuiState { hidden, visible, paused, press }

	public class BannerTexture
	{
		public Texture2D texture;
	}

	public class BannerImage
	{
		public Rect rect = new Rect(0, 0, 768, 192);
		public BannerTexture texture = new BannerTexture();
	}

	public class SingleBanner
	{
		public BannerImage banner = new BannerImage();
		public string link = "https://example.com/news";
	}

	public static class NewsSystem
	{
		static readonly SingleBanner single = new SingleBanner();

		public static SingleBanner GetSingleBanner() { return single; }

		public static void LoadSingleBanner(int _index)
		{
			if (single.banner.texture.texture == null)
			{
				single.banner.texture.texture = new Texture2D(256, 64);
				single.banner.texture.texture.name = "news_banner";
			}
		}

		public static void ReleaseImages()
		{
			single.banner.texture.texture = null;
		}
	}
}

// The news overlay: only its counter for the play button moves (up to 1 at 2 per second while visible, paused or press, else down to 0).
public static class NewsGUI
{
	public static News.GuiState state = News.GuiState.hidden;
	public static float counterBtnPos;
	static GameObject ticker;

	public static void SetState(News.GuiState _state)
	{
		state = _state;
		// created on first use, never while the host builds the scene
		if (ticker == null)
		{
			ticker = new GameObject("NewsGUI");
			ticker.AddComponent<NewsGUITicker>();
			Object.DontDestroyOnLoad(ticker);
		}
	}

	public static bool NewsVisible() { return false; }

	internal static void Tick(float _dt)
	{
		bool up = state == News.GuiState.visible || state == News.GuiState.paused || state == News.GuiState.press;
		counterBtnPos = Mathf.Clamp01(counterBtnPos + (up ? 2f : -2f) * _dt);
	}
}

public class NewsGUITicker : MonoBehaviour
{
	void Update() { NewsGUI.Tick(Time.deltaTime); }
}
