/*
 * Downloads the server configuration, cached files and split zip archives, and runs chip API calls
 * one at a time, as a singleton kept across scene loads. Awake derives device credentials and
 * starts Init, which fetches the configuration, a title image and the server time, then queues a
 * login chip call. Download starts at most one form-posted request, recording it in www, filename,
 * dataType and status; Update polls it each frame while status is 1 and saves the result according
 * to its data type. LoadProcess drives Download part by part for each split zip and waits on
 * status between steps, and any Download call made while a request is in flight returns false.
 * ChipAPI only enqueues; Update drains the queue one entry at a time under isChipLock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Serverとのやり取り、認証
/// </summary>
public class ServerManager : SMonoBehaviour<ServerManager>
{
	// server error
	private float timeServerError = 1.0f;
	// アップロードの待機時間
	public float	waitTime = 0;
	// 現在時刻
	public string	time  = "";
	// Server Setからの読み込みを完了したかどうか
	public bool		isServerInited  = false;
	// ZIPの解凍まで完了しているかどうか
	public bool		isZIPInited = false;
	//
	public bool 	isShowError = false;

	// 共有インスタンス
	public static ServerManager instance;
	/// <summary>
	/// The single in-flight request started by Download; Update reads it only while status is
	/// nonzero, so it must be set whenever status is 1.
	/// </summary>
	private WWW				www;
	public float 			progress;
	/// <summary>
	/// 0 means idle and 1 means a Download request is in flight; Download refuses new work while it
	/// is 1, and Update sets it back to 0 on completion or error.
	/// </summary>
	public int 				status;
	private string 			filename;
	private string			dataType;
	// 分割ダウンロードの数
	public int				splitcnt = 0;
	/// <summary>
	/// Next part number to request; LoadSlice sets it to the part count and LoadProcess counts it
	/// down to 1, so parts are fetched highest first.
	/// </summary>
	private int				splitcounter;
	/// <summary>
	/// Parts already cached before the first real request; they are left out of the progress
	/// fraction.
	/// </summary>
	private int				alreadyLoading;
	/// <summary>
	/// Part count read from slice.txt; it stays 0 when that read fails or is not a number.
	/// </summary>
	private int 			splitMAX;
	// zipファイルのダウンロードを表示するテキスト.
	[System.NonSerialized]
	public TextMesh 		showDownloadZIPText;
	public GameObject       TextArea;
	// テキスト
	public Dictionary<string, string> text = new Dictionary<string, string>();
	// 音楽
	public Dictionary<string, AudioClip> audios = new Dictionary<string, AudioClip>();
	// 画像
	public Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();

	private string	localImagePath = string.Empty;
	private string	uid  = string.Empty;
	private string	pass = string.Empty;
	private string	device = string.Empty;
	// 鍵
	public static string sKy = "YOUR_32_CHARACTER_ENCRYPTION_KEY";
	public static string sIV = "YOUR_32_CHARACTER_ENCRYPTION_IV_";
	//
	private string[] zipname = new string[] {
		"Img",
	};
	// 現在読込中のzip名
	private string nowloadFile = string.Empty;
    // server_error
    float timerServerError = 0.0f;
    /// <summary>
    /// Counts expired countdowns; no shown code lowers it, so once it reaches 3 every later expiry
    /// offers to quit.
    /// </summary>
    int serverErrorCnt = 0;
    bool isShowErrorDialog = false;

	/// <summary>
	/// チップAPIキューの構造体.
	/// </summary>
	public struct ChipQueue {
		// callback args: is_success
		public System.Action<bool>	m_callback;
		// チップAPIの種類
		public string				m_actionType;
		// 増減値
		public int					m_deltaChip;
	};
	// チップ用のキュー(cgd_infoを使用するので)
	private Queue<ChipQueue>		chipQueue = new Queue<ChipQueue>();
	/// <summary>
	/// Held from dequeuing a chip entry until that entry's handling releases it, so chip calls
	/// never overlap.
	/// </summary>
	private bool					isChipLock;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		DontDestroyOnLoad(this.gameObject);

		// ユニークIDの作成
		this.uid = SystemInfo.deviceUniqueIdentifier;
		// The password is the device identifier encrypted with the static key and IV, as Base64
		// text.
		this.pass = EncryptRJ256(sKy, sIV, this.uid);
		this.device = SystemInfo.operatingSystem;

		instance = this;

		progress = 0;
		status = 0;

		DontDestroyOnLoad(this.gameObject);
		VelriNex.App.Init();

		// Update saves zip parts under zip/, so the folder must exist before any download
		// completes; CreateDirectory does nothing if it already exists.
		Directory.CreateDirectory(Application.persistentDataPath + "/zip");
		StartCoroutine(Init());
	}

	/// <summary>
	/// チップAPIを呼び出す.
	/// </summary>
	/// <param name="actionType">チップAPIの種類.</param>
	/// <param name="deltaChip">チップの値.</param>
	/// <param name="callback">Callback. args is_success</param>
	public void ChipAPI(string actionType, int deltaChip, System.Action<bool> callback) {
		Debug.Log("actionType:" + actionType + ",deltaChip:" + deltaChip);
		// The call runs later from Update; the callback may fire several frames later, and for
		// use_ticket and use_time it is never called.
		ChipQueue chipQueueEntity = new ChipQueue();
		chipQueueEntity.m_callback = callback;
		chipQueueEntity.m_actionType = actionType;
		chipQueueEntity.m_deltaChip = deltaChip;

		chipQueue.Enqueue(chipQueueEntity);
	}

    public void ServerErrorDialog()
    {
        Debug.LogError("テスト");
        // With a countdown running, each call subtracts one frame's deltaTime and counts a failure
        // when it reaches zero; with no countdown, a plain notice is shown at once.
        if (timerServerError > 0.0f)
        {
            timerServerError -= Time.deltaTime;
            if (timerServerError <= 0.0f)
            {
                serverErrorCnt++;
                // E.g. a timer at 0.01 with deltaTime 0.016 drops to -0.006 and raises
                // serverErrorCnt; from the third count on, the dialog offers to quit.
                if (serverErrorCnt >= 3)
                {
                    string errorTitle = string.Empty;
                    string errorText = string.Empty;
                    if (VelriNex.User.language == "Japanese")
                    {
                        errorTitle = "接続エラー";
                        errorText = "\nこのアプリはネットワークに接続する必要があります。\nネットワークが不安定なため、アプリを終了してもよろしいでしょうか?\n";
                    }
                    else
                    {
                        errorTitle = "Interrupte connection.";
                        errorText = "\nThis app you need to connect to the network.\nBecause the network is unstable, you sure you want to end this app?\n";
                    }

                    // Only one error dialog at a time; a call while one is open returns without
                    // showing anything, though the count above has already risen.
                    if (isShowErrorDialog == true)
                    {
                        return;
                    }
                    isShowErrorDialog = true;
                    DialogManager.instance.SetLabel("YES", "NO", "CLOSE");
                    Time.timeScale = 0;
                    // Game time is frozen while the dialog is open and restored by its callback,
                    // which also restarts the countdown; answering yes quits the app.
                    DialogManager.instance.ShowSelectDialog(errorTitle, errorText, (b) => {
                        Time.timeScale = 1;
                        isShowErrorDialog = false;
                        timerServerError = timeServerError;
                        if (b == true)
                        {
                            Application.Quit();
                        }
                    });
                }
                return;
            }
        }
        else
        {
            // Reached when no countdown is running, such as the first error; closing this dialog
            // starts the countdown that the branch above uses.
            string errorTitle = string.Empty;
            string errorText = string.Empty;
            if (VelriNex.User.language == "Japanese")
            {
                errorTitle = "接続エラー";
                errorText = "\nこのアプリはネットワークに接続する必要があります。\n今一度ネットワーク環境をお確かめください。\n";
            }
            else
            {
                errorTitle = "Interrupte connection.";
                errorText = "\nThis app you need to connect to the network.\nCould you check your network environment again?\n";
            }

            if (isShowErrorDialog == true)
            {
                return;
            }
            isShowErrorDialog = true;
            Time.timeScale = 0;
            DialogManager.instance.SetLabel("YES", "NO", "CLOSE");
            DialogManager.instance.ShowSubmitDialog(errorTitle, errorText, (b) => {
                Time.timeScale = 1;
                isShowErrorDialog = false;
                timerServerError = timeServerError;
            });
        }
    }


	public void Update()
	{
		// チップの更新用処理
		if (!isChipLock && chipQueue.Count > 0) {
			// Taking the lock before starting the coroutine stops the next Update from starting a
			// second chip call while this one runs.
			isChipLock = true;
			StartCoroutine(_ChipAPI(chipQueue.Dequeue()));
		}

		// 処理しない
		if (status == 0) { return; }
		// While an error is shown, polling stops until Download clears isShowError by starting a
		// new request.
		if (isShowError) { return; }

		// downloading error
		if (www.error != null)
		{
			// On failure status returns to 0, so waiters such as Init and LoadProcess go on
			// instead of waiting forever.
			Debug.Log("Failed : " + www.error);
			www.Dispose();

			// status 0
			status = 0;
            ServerErrorDialog();
            isShowError = true;
			return;
		}

		progress = www.progress;

		// downloading finished.
		if (www.isDone)
		{
			Debug.Log("Download Success : filename: " + filename);
			// save to local file
			if (dataType == "conf")
			{
				// Configuration text goes to the server bindings and marks the app and this
				// manager initialized; nothing is written to disk for conf.
				VelriNex.Server.SetBind(www.text);
				VelriNex.App.isInit = true;
				isServerInited = true;
			}
			else if (dataType == "txt")
			{
				File.WriteAllText(Application.persistentDataPath + "/" + filename, www.text);
			}
			else if (dataType == "zip") {
				File.WriteAllBytes(Application.persistentDataPath + "/zip/" + filename, www.bytes);
				// Only a whole zip is unzipped here; split parts stay on disk until LoadProcess
				// unzips them after the last one is saved.
				if (splitcnt == 0) {
					Zipper.UnZip(Application.persistentDataPath + "/zip/" + filename);
				}
			}
			else {
				File.WriteAllBytes(Application.persistentDataPath + "/" + filename, www.bytes);
			}
			www.Dispose();
			status = 0;
		}
	}
		
	/// <summary>
	/// チップAPIの実装.
	/// </summary>
	/// <returns>The API.</returns>
	/// <param name="cq">Cq.</param>
	IEnumerator _ChipAPI(ChipQueue cq) {
		// use_ticket and use_time release the lock at once without calling back.
		if (cq.m_actionType == "use_ticket") {
			isChipLock = false;
			yield break;
		}
		else if (cq.m_actionType == "use_time") {
			isChipLock = false;
			yield break;
		}
		else if (cq.m_actionType == "add_time") {
			// Every other type, including login and resume, posts get_point with the delta; the
			// lock is released only inside the response callback, which reports true whatever res
			// holds.
			VelriNex.Chip.CollectPointChip("get_point", cq.m_deltaChip, (res)=> {
				isChipLock = false;
				if (cq.m_callback != null) {
					cq.m_callback.Invoke(true);
				}
			});
			yield break;
		}
		else if (cq.m_actionType == "add_point") {
			VelriNex.Chip.CollectPointChip("get_point", cq.m_deltaChip, (res)=> {
				isChipLock = false;
				if (cq.m_callback != null) {
					cq.m_callback.Invoke(true);
				}
			});
			yield break;
		}
		else if (cq.m_actionType == "login") {
			VelriNex.Chip.CollectPointChip("get_point", cq.m_deltaChip, (res)=> {
				isChipLock = false;
				if (cq.m_callback != null) {
					cq.m_callback.Invoke(true);
				}
			});
			yield break;
		}
		else {
			VelriNex.Chip.CollectPointChip("get_point", cq.m_deltaChip, (res)=> {
				isChipLock = false;
				if (cq.m_callback != null) {
					cq.m_callback.Invoke(true);
				}
			});
			yield break;
		}
	}

	void OnApplicationPause(bool pauseStatus) {
		// unpaused
		if (!pauseStatus) {
			// Resuming before the configuration has loaded does nothing; otherwise a resume chip
			// call is queued after a one-second wait.
			if (!isServerInited) {
				return;
			}
			StartCoroutine (LateConnectChip());
		}
	}

	/// <summary>
	/// LateConnectChip.
	/// </summary>
	/// <returns>The connect chip.</returns>
	IEnumerator LateConnectChip(){
		yield return new WaitForSeconds(1.0f);
		ChipAPI("resume", 0, (res)=> {
		});
	}

	// ZIPファイルのロード
	public IEnumerator LoadProcess(string downloadText) {
		for (int i = 0; i < zipname.Length; i++) {
			splitcounter = 0;
			splitMAX = 0;
			alreadyLoading = 0;
			nowloadFile = zipname [i];

			//ディレトリが存在するか
			string dir = Application.persistentDataPath + "/" + nowloadFile;
			// An existing extracted folder means this archive is already installed, so it is
			// skipped entirely.
			if (Directory.Exists (dir)) {
				continue;
			}

			//分割の数を取得
			yield return StartCoroutine (LoadSlice ());
			// Wait for any request already in flight before probing parts.
			while (status == 1) {
				yield return null;
			}

			// First pass: walks parts from the highest down while each Download returns at once
			// with status 0 because the part or archive is already local, counting them in
			// alreadyLoading; it stops at the first part that starts a real request or is refused.
			for (int j = 0; j < splitMAX; j++) {
				bool avoid = false;
				if (splitcounter > 0) {
					avoid = Download (VelriNex.Server.APP_ROOT + "/zip/" + VelriNex.User.languageDir + "/" + nowloadFile + "/" + nowloadFile, nowloadFile, "zip", 10.0f, splitcounter);
					splitcounter--;
				}

				yield return null;
				// E.g. splitMAX 5 with parts 5 and 4 cached: alreadyLoading becomes 2, part 3
				// starts downloading and breaks the loop with splitcounter at 2.
				if ( status == 0 && avoid == true) {
					alreadyLoading++;
				} else {
					break;
				}
			}

			while (status == 1) {
				yield return null;
			}

			// Second pass fetches the remaining parts; Download returns false while the previous
			// part is in flight, so the same part number is retried each frame until accepted.
			while (splitcounter > 0) {
				bool started = Download (VelriNex.Server.APP_ROOT + "/zip/" + VelriNex.User.languageDir + "/" + nowloadFile + "/" + nowloadFile, nowloadFile, "zip", 10.0f, splitcounter);
				yield return null;
				if (started == false) {
					//not
				} else {
					splitcounter--;
					// Continuing the example: after part 2 starts, bunbo is 5-2=3 and bunsi
					// 5-1-2=2, shown as 2/3; part 1 gives 3/3. Zeros are raised to 1 so the text
					// never shows zero.
					int bunbo = this.splitMAX - alreadyLoading;
					int bunsi = this.splitMAX - splitcounter - alreadyLoading;
					if (bunbo == 0) { bunbo = 1; }
					if (bunsi == 0) { bunsi = 1; }

					if (showDownloadZIPText != null) {
						// downloadText is a String.Format pattern that receives parts done as {0}
						// and parts to fetch as {1}.
						showDownloadZIPText.text = String.Format(downloadText, bunsi, bunbo);
					}else{
						// Without a cached TextMesh, it looks up the DownloadZipText object and
						// shows its parent's sprite; the text itself is first set on the next
						// part.
						GameObject showByText = GameObject.Find("DownloadZipText");
						if(showByText != null){
							showDownloadZIPText = showByText.GetComponent<TextMesh>();
							Transform parent = showDownloadZIPText.transform.parent;
							SpriteRenderer renderer = parent.GetComponent<SpriteRenderer>();
							renderer.enabled = true;
						}
					}

					yield return null;
				}
			}

			// The last part must be saved before unzipping, and Update writes it only on
			// completion.
			while (status == 1) {
				yield return null;
			}

			Zipper.UnZip(Application.persistentDataPath + "/zip/" + nowloadFile + ".zip", splitMAX);

		}
		// Set after the loop whether archives were fetched, skipped or hit errors.
		isZIPInited = true;
	}

	// 分割数(slice.txt)の読み込み.
	IEnumerator LoadSlice() {
		// Reads slice.txt from the archive's language folder; on error it shows the network dialog
		// and leaves splitMAX at 0, so LoadProcess requests no parts.
		using (WWW www = new WWW(VelriNex.Server.APP_ROOT + "/zip/" + VelriNex.User.languageDir + "/" + nowloadFile + "/slice.txt")) {
			yield return www;
			if (www.error != null) {
                ServerErrorDialog();
                Debug.Log("" + www.error + " " + VelriNex.Server.APP_ROOT + "/zip/" + VelriNex.User.languageDir + "/" + nowloadFile + "/slice.txt");
                isShowError = true;
            } else {
				int.TryParse (www.text, out splitMAX);
				splitcounter = splitMAX;
			}
		}
	}


	/// <summary>
	/// Returns false only when a request is in flight; true means either a request started (status
	/// 1) or the data was already local (status 0), so callers check status to tell which.
	/// </summary>
	public bool Download(string url, string name, string type, float wait, int split = 0)
	{
		// not do nothing
		if (status == 1)
			return false;

		if (type == "conf")
		{
		}
		else if(type == "zip"){
			// For zip, an extracted folder named after the archive or an already saved archive
			// counts as done; a saved archive that was never extracted is unzipped here.
			string Directoryfilename = Application.persistentDataPath + "/" + name.Replace (".zip" , String.Empty);
			// if detai exists
			if (System.IO.Directory.Exists (Directoryfilename)) {
				status = 0;
				return true;
			} else if (System.IO.File.Exists(Application.persistentDataPath + "/zip/" + name)) {
				//zipファイルはあるのに解凍されていない
				status = 0;
				Zipper.UnZip(Application.persistentDataPath + "/zip/" + name);
				return true;
			}
		}
		else
		{
			// cache exists then return cache
			if (System.IO.File.Exists(Application.persistentDataPath + "/" + name))
			{
				// Other types besides conf are cached under the persistent path by name, so a
				// saved file is not fetched again.
				status = 0;
				return true;
			}
		}

		// we use PHP $_POST method (never use URL parameters)
		WWWForm form = new WWWForm();
		//Zipのapi
		if (type == "zip")
        {            
			// Zip requests name a part file as languageDir/name/name_split.downloadfile; e.g. Img
			// part 3 becomes .../Img/Img_3.downloadfile.
			form.AddField("appname", VelriNex.Server.APP_ROOT_DIRECTORY);
			form.AddField("filename", VelriNex.User.languageDir + "/" + name + "/" + String.Format("{0}_{1}.downloadfile", name, split));
		}
		else
		{ 
			form.AddField("appname", VelriNex.App.name);
			form.AddField("filename", name);
		}
		// Split parts always go to the file download API, whatever url was passed, and are saved
		// as name_split.downloadfile, which is also what the cache check looks for.
		if(type == "zip" && split > 0){
			url = VelriNex.Server.FILE_DOWNLOAD_API;
			name = String.Format(name + "_{0}.downloadfile", String.Empty + split);
			if(System.IO.File.Exists(Application.persistentDataPath + "/zip/" + name)){
				status = 0;
				return true;
			}
		}
		form.AddField("uid", VelriNex.User.uid);
		form.AddField("tracking_id", IDManager.instance.trackingID);
		form.AddField("datatype", type);

		form.AddField("platform", "Android");

		// downloading
		www = new WWW(url, form);
		// Update uses filename and dataType to decide where to save the finished request.
		filename = name;
		dataType = type;
		status = 1;
		// Clearing this lets Update resume polling after an earlier failure.
		isShowError = false;
		progress = 0;
		splitcnt = split;
		return true;

	}

    /// <summary>
    /// Init this instance.
    /// </summary>
    /// <returns>The init.</returns>
    IEnumerator Init()
	{
        // Init waits below for status to return to 0, which happens whether the conf download
        // succeeds or fails.
        Download(VelriNex.Server.AMS_DOWNLOAD, VelriNex.App.confFileName, "conf", 5.0f, 0);
		// 設定完了まで処理しない
		while (status != 0)
		{
			yield return null;
		}

		// The screenshot is fetched only when title.png is missing and saved only if the request
		// succeeded.
		if (!File.Exists(Application.persistentDataPath + "/title.png")) {
			using (WWW www = new WWW(VelriNex.Server.APP_ROOT + "/Img/screenshot.png")) {
				yield return www;
				Debug.Log("load sns screenshot");
				if (www.error == null) {
					Debug.Log("success sns screenshot");
					File.WriteAllBytes(Application.persistentDataPath + "/title.png", www.bytes);
				}
			}
		}

		yield return StartCoroutine(GetNowTime());
		// Queued only after the server time request finishes, so the login chip call follows
		// configuration loading.
		ChipAPI("login", 0, (res) => {});
	}

	/// <summary>
	/// Gets the now time.
	/// </summary>
	/// <returns>The now time.</returns>
	public IEnumerator GetNowTime()
	{
		// time stays empty if the request fails, so an empty value means no server time was
		// received.
		time = "";
		WWW www = new WWW (VelriNex.Server.AMS_TIME);

		yield return www;

		if (www.error == string.Empty || www.error == null)
		{
			time = www.text;
		}
		else
		{
			// The dialog appears only if no error is already shown; setting isShowError also
			// pauses Update's polling.
			if(!isShowError) {
				string title = "接続エラー";
				string description = VelriNex.Server.GetBind ("server_error_mes", 0);
				DialogManager.instance.ShowSubmitDialog (title, description, (b) => {
				});
				isShowError = true;
			}
		}
		www.Dispose();
	}

	/// <summary>
	/// 暗号
	/// </summary>
	/// <returns>The R.</returns>
	/// <param name="prm_key">Prm_key.</param>
	/// <param name="prm_text_to_encrypt">Prm_text_to_encrypt.</param>
	public static string EncryptRJ256(string prm_key, string prm_iv, string prm_text_to_encrypt) {
		string SR = prm_text_to_encrypt;
		RijndaelManaged RijndaelCipher = new RijndaelManaged();
		// Rijndael with a 256-bit block, which is not AES; key and IV are their UTF-8 bytes. Zero
		// padding fills the plaintext with zero bytes to a multiple of 32, so a 40-byte identifier
		// gives 64 bytes of ciphertext and 88 Base64 characters.
		RijndaelCipher.Padding = PaddingMode.Zeros;
		RijndaelCipher.Mode = CipherMode.CBC;
		RijndaelCipher.KeySize = 256;
		RijndaelCipher.BlockSize = 256;
		byte[] keyArray;
		byte[] dataToEncrypt;
		byte[] k = new byte[] { };
		byte[] v = new byte[] { };
		k = Encoding.UTF8.GetBytes(prm_key);
		v = Encoding.UTF8.GetBytes(prm_iv);
		ICryptoTransform Encryptor = RijndaelCipher.CreateEncryptor(k, v);
		MemoryStream memoryStream = new MemoryStream();
		CryptoStream cryptoStream = new CryptoStream(memoryStream, Encryptor, CryptoStreamMode.Write);
		dataToEncrypt = Encoding.UTF8.GetBytes(SR);
		cryptoStream.Write(dataToEncrypt, 0, dataToEncrypt.Length);
		// FlushFinalBlock writes the padded last block; reading the stream before it would lose
		// that block.
		cryptoStream.FlushFinalBlock();
		keyArray = memoryStream.ToArray();

		return Convert.ToBase64String(keyArray);

	}
}
