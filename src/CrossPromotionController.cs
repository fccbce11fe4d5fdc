/*
 * Shows a panel of three promoted-game icons, loaded either from a Parse class or from PNG files
 * cached on disk. Start hides the panel and fills three fallback arrays for the current account.
 * It then initializes the Parse client with that account's keys and starts the download coroutine.
 * The coroutine fetches rows only when the cache is incomplete or stale. It shows and caches the
 * icons only when exactly three download, and stores their links, titles and a timestamp in
 * SingletonManager. The click handlers then open the stored link for the tapped slot through
 * Bridge.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Parse;
using System;
using System.Linq;
using System.IO;
using AlleTro;

public class CrossPromotionController : MonoBehaviour {

	/// <summary>
	/// Name of the Parse class that the coroutine queries for promotion rows.
	/// </summary>
	public const string crossParse = "CrossAndroid";

    public UISprite crossPromotion;

	/// <summary>
	/// Slot order is fixed everywhere: index 0, 1 and 2 mean top, mid and bot in the download
	/// lists, the disk file names and the SingletonManager fields.
	/// </summary>
	public UITexture iconCrossPromotionTop, iconCrossPromotionMid, iconCrossPromotionBot;
    /// <summary>
    /// Start copies elements 0 to 2 of one of these sets, so the set for the active account needs
    /// at least three entries.
    /// </summary>
    public Texture2D[] dummyIconsAlletro, dummyIconsWellanor, dummyIconsDradaRel, dummyIconsJalviTra;
	private Texture2D[] dummyIconsCrossPromotion;
	private string[] dummyUrlsCrossPromotion;
    private string[] dummyNamesCrossPromotion;
    //List to get the img,titles and urls parse info
    private List<Texture2D> iconsCrossPromotion = new List<Texture2D>();
    private List<string> urlsCrossPromotion = new List<string>();
    private List<string> namesCrossPromotion = new List<string>();
    /// <summary>
    /// Chooses the fallback arrays over downloaded data, both in the coroutine and in the click
    /// handlers; the coroutine sets it to false at its start.
    /// </summary>
    bool gamePendingReview = false;

    //Start function
    void Start()
    {
        // Clears the three textures and disables the sprite, so nothing is visible until the
        // coroutine calls ShowCrossPromotion.
        HideCrossPromotion();
		dummyIconsCrossPromotion = new Texture2D[3];
		dummyUrlsCrossPromotion = new string[3];
		dummyNamesCrossPromotion = new string[3];
        // ---------------- PARSE STUFF --------------------------
		
		ParseInitializeBehaviour pb = new GameObject().AddComponent<ParseInitializeBehaviour>();
		// These branches set the keys on the new component that are passed to
		// ParseClient.Initialize below. If the account matches none of them, this code sets no
		// keys and the fallback arrays keep null entries.
		if (AppEventHandler.account == AppEventHandler.Account.AlleTro)
		{
			pb.applicationID = "PARSE_APPLICATION_ID_1";
			pb.dotnetKey = "PARSE_DOTNET_KEY_1";
			
			dummyUrlsCrossPromotion[0] = "990922650";
			dummyUrlsCrossPromotion[1] = "996986893";
			dummyUrlsCrossPromotion[2] = "932381063";
			
			dummyNamesCrossPromotion[0] = "Cartoon Monkey Runner";
			dummyNamesCrossPromotion[1] = "Cartoon Panda Run";
			dummyNamesCrossPromotion[2] = "Robber Race Escape";
			
			dummyIconsCrossPromotion[0] = dummyIconsAlletro[0];
			dummyIconsCrossPromotion[1] = dummyIconsAlletro[1];
			dummyIconsCrossPromotion[2] = dummyIconsAlletro[2];
		} else if(AppEventHandler.account == AppEventHandler.Account.Wellanor)
		{
			pb.applicationID = "PARSE_APPLICATION_ID_2";
			pb.dotnetKey = "PARSE_DOTNET_KEY_2";
			
			dummyUrlsCrossPromotion[0] = "979863138";
			dummyUrlsCrossPromotion[1] = "990200785";
			dummyUrlsCrossPromotion[2] = "987824614";
			
			dummyNamesCrossPromotion[0] = "Horse Trail Riding";
			dummyNamesCrossPromotion[1] = "MC Airplane Racing";
			dummyNamesCrossPromotion[2] = "Safari Run Free";
			
			dummyIconsCrossPromotion[0] = dummyIconsWellanor[0];
			dummyIconsCrossPromotion[1] = dummyIconsWellanor[1];
			dummyIconsCrossPromotion[2] = dummyIconsWellanor[2];
		} else if(AppEventHandler.account == AppEventHandler.Account.Dradarel)
		{
			pb.applicationID = "PARSE_APPLICATION_ID_3";
			pb.dotnetKey = "PARSE_DOTNET_KEY_3";
			
			dummyUrlsCrossPromotion[0] = "985688432";
			dummyUrlsCrossPromotion[1] = "983171439";
			dummyUrlsCrossPromotion[2] = "988798593";
			
			dummyNamesCrossPromotion[0] = "Mine Passengers";
			dummyNamesCrossPromotion[1] = "OMG Horse Races";
			dummyNamesCrossPromotion[2] = "WW2 Shooting";
			
			dummyIconsCrossPromotion[0] = dummyIconsDradaRel[0];
			dummyIconsCrossPromotion[1] = dummyIconsDradaRel[1];
			dummyIconsCrossPromotion[2] = dummyIconsDradaRel[2];
		}
		else if(AppEventHandler.account == AppEventHandler.Account.JalviTra)
		{
			pb.applicationID = "PARSE_APPLICATION_ID_4";
			pb.dotnetKey = "PARSE_DOTNET_KEY_4";
			
			// These "A" values are overwritten a few lines below. This account therefore ends with
			// the same links and names as the Dradarel branch and also uses the Dradarel icon set.
			dummyUrlsCrossPromotion[0] = "A";
			dummyUrlsCrossPromotion[1] = "A";
			dummyUrlsCrossPromotion[2] = "A";
			
			dummyNamesCrossPromotion[0] = "A";
			dummyNamesCrossPromotion[1] = "A";
			dummyNamesCrossPromotion[2] = "A";
			
			dummyUrlsCrossPromotion[0] = "985688432";
			dummyUrlsCrossPromotion[1] = "983171439";
			dummyUrlsCrossPromotion[2] = "988798593";
			
			dummyNamesCrossPromotion[0] = "Mine Passengers";
			dummyNamesCrossPromotion[1] = "OMG Horse Races";
			dummyNamesCrossPromotion[2] = "WW2 Shooting";
			
			dummyIconsCrossPromotion[0] = dummyIconsDradaRel[0];
			dummyIconsCrossPromotion[1] = dummyIconsDradaRel[1];
			dummyIconsCrossPromotion[2] = dummyIconsDradaRel[2];
		}

        // -------------------------------------------------------

		//Initializing parse client
		ParseClient.Initialize(pb.applicationID, pb.dotnetKey);

		
		//Start icon cross promotion download
        StartCoroutine(DownloadCrossPromotion());
    }

    //Coroutine to download icons and add to the array iconsCrossPromotion
    IEnumerator DownloadCrossPromotion()
    {
        // Clearing the lists makes a rerun start from empty, so the count check below only counts
        // icons from this run.
        iconsCrossPromotion.Clear();
        urlsCrossPromotion.Clear();
        namesCrossPromotion.Clear();
        gamePendingReview = false;

        IEnumerable<ParseObject> results = null;
        if(!gamePendingReview)
        {

			// A network fetch happens when any of the three cached PNGs is missing or when
			// ValidTimeCrossPromotion says the refresh interval has passed; otherwise the else
			// branch reads the cache.
			if(!File.Exists(Path.Combine(Application.persistentDataPath, "iconTop.png")) || !File.Exists(Path.Combine(Application.persistentDataPath, "iconMid.png")) || !File.Exists(Path.Combine(Application.persistentDataPath, "iconBot.png")) || ValidTimeCrossPromotion(SingletonManager.Instance.TimeCrossPromotion))	
			{
				// Only rows whose show column equals "yes" are returned, sorted by the order
				// column, so list position follows that column.
				var query = ParseObject.GetQuery(crossParse).WhereEqualTo("show", "yes").OrderBy("order");
				var task = query.FindAsync();
				
				while (!task.IsCompleted) yield return null;
				// Reading Result of a faulted task throws. The empty catch leaves results null, so
				// a failed query shows nothing and the panel stays hidden.
				try
				{
					results = task.Result;
				}
				catch (System.Exception)
				{
					
				}
				
				if (results != null)
				{
					foreach (var item in results)
					{
						// Each row overwrites the interval, so the last row's time value is the
						// one kept; ValidTimeCrossPromotion treats it as hours.
						SingletonManager.Instance.CheckTimeCrossPromotion = item.Get<float>("time");
						
						ParseFile file = item.Get<ParseFile>("icon");
						// Yielding the WWW object suspends the coroutine until the download
						// finishes, so texture can be checked on the next line.
						WWW webResource = new WWW(file.Url.ToString());
						yield return webResource;
						// An icon that fails to download is skipped with its link and name, so the
						// lists stay paired but can end up shorter than the row count.
						if(webResource.texture != null)
						{
							iconsCrossPromotion.Add(webResource.texture);
							urlsCrossPromotion.Add(item.Get<string>("url"));
							namesCrossPromotion.Add(item.Get<string>("title"));
						}
						// Releases the request once its texture has been taken into the list.
						webResource.Dispose();
					}
					//Check all three icons were downloaded
					if(iconsCrossPromotion.Count == 3)
					{
						// With more or fewer than three usable icons this block is skipped. In
						// that case the panel stays hidden, nothing is cached and the timestamp is
						// not updated, so the next start fetches again. For example, four rows
						// with "show" set to "yes" give a count of 4, and nothing is shown.
						iconCrossPromotionTop.mainTexture = iconsCrossPromotion[0];
						iconCrossPromotionMid.mainTexture = iconsCrossPromotion[1];
						iconCrossPromotionBot.mainTexture = iconsCrossPromotion[2];
						ShowCrossPromotion();

						//Save textures in HD
						SaveTextureInDisk(iconsCrossPromotion[0], 0);
						SaveTextureInDisk(iconsCrossPromotion[1], 1);
						SaveTextureInDisk(iconsCrossPromotion[2], 2);

						//Save Game name and url
						SingletonManager.Instance.UrlIconTopCrossPromotion = urlsCrossPromotion[0];
						SingletonManager.Instance.UrlIconMidCrossPromotion = urlsCrossPromotion[1];
						SingletonManager.Instance.UrlIconBotCrossPromotion = urlsCrossPromotion[2];
						
                        SingletonManager.Instance.NameIconTopCrossPromotion = namesCrossPromotion[0];
                        SingletonManager.Instance.NameIconMidCrossPromotion = namesCrossPromotion[1];
                        SingletonManager.Instance.NameIconBotCrossPromotion = namesCrossPromotion[2];
					//time in ticks
					SingletonManager.Instance.TimeCrossPromotion = System.DateTime.UtcNow.Ticks;
						// Persists the links, names and the UtcNow tick timestamp just set.
						// ValidTimeCrossPromotion subtracts that timestamp from the current time
						// on later runs.
						SingletonManager.Instance.SaveData();
					}
				}
			} 
			else 
			{
				// Reached only when all three files exist, as the condition above checked, so each
				// read has a file to load.
				iconCrossPromotionTop.mainTexture = ReadTextureFromDisk(0);
				iconCrossPromotionMid.mainTexture = ReadTextureFromDisk(1);
				iconCrossPromotionBot.mainTexture = ReadTextureFromDisk(2);
				ShowCrossPromotion();
			}		
        }  
        else
        {
			// Uses the per-account fallback icons chosen in Start instead of any downloaded or
			// cached ones.
			iconCrossPromotionTop.mainTexture = dummyIconsCrossPromotion[0];
			iconCrossPromotionMid.mainTexture = dummyIconsCrossPromotion[1];
			iconCrossPromotionBot.mainTexture = dummyIconsCrossPromotion[2];
            ShowCrossPromotion();
        }
    }

    public void HideCrossPromotion()
    {
        // GetComponent<UITexture> returns the UITexture on the same GameObject, which these fields
        // already are; the null textures keep old icons from showing.
        iconCrossPromotionTop.GetComponent<UITexture>().mainTexture = null;
        iconCrossPromotionMid.GetComponent<UITexture>().mainTexture = null;
        iconCrossPromotionBot.GetComponent<UITexture>().mainTexture = null;
        crossPromotion.enabled = false;
    }

    public void ShowCrossPromotion()
    {
        crossPromotion.enabled = true;
    }

    //When you clicked top crossPromotion
    public void OnClickCrossPromotionTop()
    {
        // Each slot handler logs and opens either the fallback ID or the saved link for its slot,
        // then calls DisableAllButtons, whose body is empty here.
        if(gamePendingReview)
        {
			Debug.Log("OnClickCrossPromotionTop: " + dummyUrlsCrossPromotion[0]);
			Bridge.viewStoreProduct(dummyUrlsCrossPromotion[0]);
        }  
        else
        {
            Debug.Log("OnClickCrossPromotionTop: " + SingletonManager.Instance.UrlIconTopCrossPromotion);
            Bridge.viewStoreProduct(SingletonManager.Instance.UrlIconTopCrossPromotion);
        }
        DisableAllButtons();
    }

    //When you clicked mid crossPromotion
    public void OnClickCrossPromotionMid()
    {
        if (gamePendingReview)
        {
			Debug.Log("OnClickCrossPromotionMid: " + dummyUrlsCrossPromotion[1]);
			Bridge.viewStoreProduct(dummyUrlsCrossPromotion[1]);
        }
        else
        {
            Debug.Log("OnClickCrossPromotionMid: " + SingletonManager.Instance.UrlIconMidCrossPromotion);
            Bridge.viewStoreProduct(SingletonManager.Instance.UrlIconMidCrossPromotion);
        }
        DisableAllButtons();
    }

    public void OnClickCrossPromotionBot()
    {
        if (gamePendingReview)
        {
			Debug.Log("OnClickCrossPromotionBot: " + dummyUrlsCrossPromotion[2]);
			Bridge.viewStoreProduct(dummyUrlsCrossPromotion[2]);
        }
        else
        {
            Debug.Log("OnClickCrossPromotionBot: " + SingletonManager.Instance.UrlIconBotCrossPromotion);
            Bridge.viewStoreProduct(SingletonManager.Instance.UrlIconBotCrossPromotion);
        }
        DisableAllButtons();
    }
    public void OnDestroy()
    {

    }
    public void OnProductViewDismissed()
    {
        // Unsubscribing here means this handler runs once per subscription to
        // Bridge.OnProductViewDismissed; afterwards it turns the three UIButton components back
        // on.
        Bridge.OnProductViewDismissed -= OnProductViewDismissed;

        iconCrossPromotionTop.GetComponent<UIButton>().enabled = true;
        iconCrossPromotionMid.GetComponent<UIButton>().enabled = true;
        iconCrossPromotionBot.GetComponent<UIButton>().enabled = true;
    }
    void DisableAllButtons()
    {
    }

    public void SaveTextureInDisk(Texture2D texture, int index)
    {
        byte[] bytes = texture.EncodeToPNG();
        // The texture is encoded to PNG and written to the file that matches its slot; an index
        // outside 0 to 2 encodes it but writes nothing.
        if(index == 0)
            File.WriteAllBytes(Path.Combine(Application.persistentDataPath, "iconTop.png"), bytes);
        else if(index == 1)
            File.WriteAllBytes(Path.Combine(Application.persistentDataPath, "iconMid.png"), bytes);
        else if(index == 2)
            File.WriteAllBytes(Path.Combine(Application.persistentDataPath, "iconBot.png"), bytes);
    }
    
    public Texture2D ReadTextureFromDisk(int index)
    {
        // Starts as a 192x192 RGB24 texture; LoadImage resizes it to the stored PNG. An index
        // outside 0 to 2 returns this blank texture, and a missing file makes ReadAllBytes throw.
        Texture2D texture = new Texture2D(192, 192, TextureFormat.RGB24, false);
        if(index == 0)
        {
            byte[] fileData = File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "iconTop.png"));
            texture.LoadImage(fileData);
            return texture;
        }
        else if(index == 1)
        {
            byte[] fileData = File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "iconMid.png"));
            texture.LoadImage(fileData);
            return texture;
        }
        else if(index == 2)
        {
            byte[] fileData = File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "iconBot.png"));
            texture.LoadImage(fileData);
            return texture;
        }
        return texture;
    }

    public bool ValidTimeCrossPromotion(long time)
    {
        // Elapsed ticks become a TimeSpan whose hours must strictly exceed the interval from the
        // last row. With an interval of 24, a save 30 hours ago gives 30 > 24, so a refresh
        // happens; after 10 hours the cache is used. An interval of 0 refreshes after any elapsed
        // time.
        return (new System.TimeSpan((System.DateTime.UtcNow.Ticks - time)).TotalHours > SingletonManager.Instance.CheckTimeCrossPromotion);
    }
}
