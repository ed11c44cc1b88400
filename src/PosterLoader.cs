using UnityEngine;
using UnityEngine.UI;
using System;
using System.Globalization;
using System.Collections.Generic;

/// <summary>
/// Ads banners manager.
/// </summary>
public class PosterLoader : PromotionProvider
{
	#region general settings
	/// <summary>
	/// The game orientation.
	/// </summary>
	[Header("General Settings")]
	public bool _isGamePortrait = true;

	/// <summary>
	/// The time in hours to reset.
	/// </summary>
	public int _timeToReset = 72;

	/// <summary>
	/// The poster folder. do not include the '/'
	/// </summary>
	public string _posterFolder = "CrossPromotion";
	#endregion /* general settings */

	#region the canvases
	[Header("The Canvases Prefabs")]
	public GameObject _portraitPosterCanvas;
	public GameObject _landscapePosterCanvas;
	#endregion /* the canvases */

	#region privates variables

	//def if ad is showing
	private bool adIsShowing = false;

	/// <summary>
	/// The last time the posters were reset.
	/// </summary>
	private readonly string _lastTimeKey = "LastPosterReset";
	private DateTime _lastReset = DateTime.MinValue;

	/// <summary>
	/// The current poster.
	/// </summary>
	private int _currentPoster;

	/// <summary>
	/// The time stamp for interstitial.
	/// </summary>
	private float _timeStamp;

	/// <summary>
	/// The product link.
	/// </summary>
	private string _productLink;

	/// <summary>
	/// The poster image properties.
	/// </summary>
	private Image _posterImage;

	/// <summary>
	/// The headers - table column names.
	/// </summary>
	private List<string> _headers;

	/// <summary>
	/// The formater - the database info.
	/// </summary>
	private IFormater _formater;

	/// <summary>
	/// The poster canvas instance.
	/// </summary>
	private GameObject _posterCanvasInstance;

	private float lastUsedTimeScale = 1.0f;
	#endregion /* privates variables */

	#region data base related
	/// <summary>
	/// The promo table name.
	/// </summary>
	[Header("Data Base Related")]
	public string _promoIOSTableName = "PromosAndOrderIOS";
	public string _promoAndroidTableName = "PromosAndOrderAndroid";

	/// <summary>
	/// The priority column.
	/// </summary>
	public string _productPriorityColumn = "Priority";

	/// <summary>
	/// The name column.
	/// </summary>
	public string _productNameColumn = "Name";

	/// <summary>
	/// The link column.
	/// </summary>
	public string _productLinkColumn = "Link";

	/// <summary>
	/// The check column.
	/// </summary>
	public string _productCheckColumn = "AppAddress";
	#endregion /* data base related */

	#region tags of the objects
	[Header("Tags Used - Tag these objects")]
	public string _imageTag = "Poster";
	public string _okTag = "PosterOk";
	public string _cancleTag = "PosterCancle";
	#endregion /* tags of the objects */

	public static event Action InterstitialWillShowEvent;
	public static event Action InterstitialDidCloseEvent;

	private void Awake()
	{
		Init();
	}

	/// <summary>
	/// Init this instance by reading from prefs.
	/// </summary>
	private void Init()
	{
		_currentPoster = PlayerPrefs.GetInt(_productPriorityColumn);

		string keyString = PlayerPrefs.GetString(_lastTimeKey);
		if (keyString.CompareTo(string.Empty) == 0)
		{
			_lastReset = DateTime.UtcNow;
		}
		else
		{
			DateTime.TryParse(keyString, CultureInfo.InvariantCulture, DateTimeStyles.None, out _lastReset);

			if (_lastReset.CompareTo(DateTime.MinValue) == 0)
			{
				_lastReset = DateTime.UtcNow;
			}
		}

		DateTime now = DateTime.UtcNow;
		TimeSpan timeSpan = now.Subtract(_lastReset);
		double totalHours = timeSpan.TotalHours;
		if (totalHours >= _timeToReset)
		{
			_currentPoster = 0;
			_lastReset = now;
		}

		PlayerPrefs.SetString(_lastTimeKey, _lastReset.ToString(CultureInfo.InvariantCulture));

		#if (UNITY_ANDROID )
		_formater = new SQLFormater(_promoAndroidTableName);
		#elif (UNITY_IOS )
		_formater = new SQLFormater(_promoIOSTableName);
		#endif
	}
	
	/// <summary>
	/// Cancles the button click.
	/// </summary>
	public void CancleClick()
	{
		HidePoster();
	}

	/// <summary>
	/// Enters the promo on click.
	/// </summary>
	public void EnterPromoClick()
	{
		SecurePlayerPrefs.SetInt("OutFromAppForActions", 1, "YOUR_PREFS_PASSWORD");
		Application.OpenURL(_productLink);
	}

	/// <summary>
	/// Check if the there are games to show
	/// </summary>
	/// <returns><c>true</c> if has interstitial; otherwise, <c>false</c>.</returns>
	public override bool hasInterstitial()
	{
		DataTable dt = DAL.Select(_formater);

		if (dt == null)
		{
			Debug.LogError("Something went wrong in reading from DB while loading poster.");
			return false;
		}

		string productCheck = string.Format("{0}", dt[_currentPoster][_productCheckColumn]);
		int i = 0;
		int rows = dt.Rows.Count;
		//looping aal the products in DB and check for uninstalled ones
		while (i < rows)
		{
			//this is for avoiding a game with the same installed game. will continue the loop
			if (ProductExistsPlug.CheckIsGameExist(productCheck))
			{
				AdvanceCounter(rows);
				productCheck = string.Format("{0}", dt[_currentPoster][_productCheckColumn]);
				++i;
			}
			//we have found a game in checkProductExist which is not installed on the device, we will leave the loop now
			else
			{
				break;
			}
		}

		//we went oall the aprs on product DB and it seems like thi user has all of them installed
		if (i >= rows)
		{
			Debug.Log("User has all games :)");
			return false;
		}
		//user has a game which is not installed. check if internet connection exists.
		else
		{
			InternetChecker ic = new InternetChecker();
			return ic.IsOnline();
		}
	}

	/// <summary>
	/// Hides the poster and free the resources.
	/// </summary>
	public void HidePoster()
	{
		if (_posterCanvasInstance != null)
		{
			Destroy(_posterCanvasInstance);
		}

		adIsShowing = false;

		Time.timeScale = lastUsedTimeScale;

		if (InterstitialDidCloseEvent != null)
		{
			InterstitialDidCloseEvent();
		}
	}

	/// <summary>
	/// Loads the poster.
	/// </summary>
	public override void showInterstitial()
	{
		GameObject canvasToLoad;

		if (_isGamePortrait)
		{
			canvasToLoad = _portraitPosterCanvas;
		}
		else
		{
			canvasToLoad = _landscapePosterCanvas;
		}

		if (canvasToLoad == null)
		{
			Debug.LogError("Something was not set right. Check your poster canvas pointer.");
			return;
		}

		_posterCanvasInstance = Instantiate(canvasToLoad, Vector3.zero, Quaternion.identity) as GameObject;

		
		if (_posterCanvasInstance == null)
		{
			Debug.LogError("Something went wrong while instantiating the poster canvas");
			return;
		}

		DontDestroyOnLoad(_posterCanvasInstance);

		if (InterstitialWillShowEvent != null)
		{
			InterstitialWillShowEvent();
		}

		adIsShowing = true;

		lastUsedTimeScale = Time.timeScale;
		Time.timeScale = 0f;

		GameObject imageLocal = GameObject.FindGameObjectWithTag(_imageTag);
		if (imageLocal == null)
		{
			Debug.LogError("Image not found, check Tag.");
			HidePoster();
			return;
		}

		_posterImage = imageLocal.GetComponent<Image>();
		if (_posterImage == null)
		{
			_posterImage = imageLocal.AddComponent<Image>();
		}

		Button imageButton = imageLocal.GetComponent<Button>();
		if (imageButton == null)
		{
			imageButton = imageLocal.AddComponent<Button>();
		}

		Button ok = GameObject.FindGameObjectWithTag(_okTag).GetComponent<Button>();
		if (ok == null)
		{
			Debug.LogError("Button OK not found. Check Tag.");
			HidePoster();
			return;
		}

		Button cancle = GameObject.FindGameObjectWithTag(_cancleTag).GetComponent<Button>();
		if (cancle == null)
		{
			Debug.LogError("Button cancle not found. Check Tag.");
			HidePoster();
			return;
		}

		cancle.onClick.AddListener(() => { CancleClick(); });
		imageButton.onClick.AddListener(() => { EnterPromoClick(); });
		ok.onClick.AddListener(() => { EnterPromoClick(); });

		LoadPosterFromReasources();
	}

	/// <summary>
	/// Loads the poster from DB and then prom file in system.
	/// </summary>
	private void LoadPosterFromReasources()
	{
		int posterCount;
		string path = GetPosterPath(out posterCount);
		if (path == null)
		{
			Debug.LogError("No path");
			HidePoster();
			return;
		}

		Sprite spr = Resources.Load<Sprite>(path);
		if (spr == null)
		{
			Debug.LogError("Unable to load sprite");
			HidePoster();
			return;
		}

		_posterImage.sprite = spr;

		AdvanceCounter(posterCount);
	}

	private string GetPosterPath(out int posterCount)
	{
		_headers = DAL.GetTableHeaders(_formater);
		if (_headers == null)
		{
			Debug.LogError("Error while getting table headers in PosterLoader.");
			posterCount = -1;
			return null;
		}
		_formater._columnHeaders = _headers;
		_headers = null;

		DataTable dt = DAL.Select(_formater);

		if (dt == null)
		{
			Debug.LogError("Something went wrong in reading from DB while loading poster.");
			posterCount = -1;
			return null;
		}

		string productCheck = string.Format("{0}", dt[_currentPoster][_productCheckColumn]);
		int i = 0;
		posterCount = dt.Rows.Count;
		while (i < posterCount)
		{
			if (ProductExistsPlug.CheckIsGameExist(productCheck))
			{
				AdvanceCounter(posterCount);
				productCheck = string.Format("{0}", dt[_currentPoster][_productCheckColumn]);
				++i;
			}
			else
			{
				break;
			}
		}

		if (i >= posterCount)
		{
			Debug.Log("User has all games :)");
			return null;
		}
 
		_productLink = string.Format("{0}", dt[_currentPoster][_productLinkColumn]);

		return string.Format("{0}/{1}{2}", _posterFolder, dt[_currentPoster][_productNameColumn], GetOrientationSuffix());
	}

	/// <summary>
	/// Advances the counter.
	/// </summary>
	/// <param name="posterCount">Poster count.</param>
	private void AdvanceCounter(int posterCount)
	{
		_currentPoster++;

		if (_currentPoster >= posterCount)
		{
			_currentPoster = 0;
		}

		PlayerPrefs.SetInt(_productPriorityColumn, _currentPoster);
	}

	/// <summary>
	/// Gets the orientation suffix.
	/// </summary>
	/// <returns>The orientation suffix.</returns>
	private string GetOrientationSuffix()
	{
		if (_isGamePortrait)
		{
			return "_v";
		}

		return "_h";
	}

	public override bool AdIsShowing()
	{
		return adIsShowing;
	}
}
