/*
 * Sets up native services on Android: it reads the device country through java.util.Locale, starts
 * the ad manager and registers in-app billing handlers. Billing runs through a chain of callbacks.
 * Connect leads to OnBillingConnected, which requests product details, and
 * OnRetrieveProductsFinised then marks isInited. A purchase goes Purchase → OnProductPurchased →
 * consume → OnProductConsumed, and the result is sent to the receiver stored by Purchase.
 * Read_Account picks or creates the player id and passes it to TitleManager.
 */
using UnityEngine;

public class NativeManager : Singleton<NativeManager>
{
	private bool isCheckd = false;

	public string country = "kr";
	private GameObject messageReceiver;
	private bool _isInited;

	public void Init()
	{
		gameObject.name = "androidMng";
		DontDestroyOnLoad(gameObject);

		if(Application.platform == RuntimePlatform.Android)
		{
			using (AndroidJavaClass getCountry = new AndroidJavaClass("java.util.Locale"))
			{
				using (AndroidJavaObject locale = getCountry.CallStatic<AndroidJavaObject>("getDefault"))
				{
					// On other platforms country keeps its default "kr".
					country = locale.Call<string>("getCountry");
				}
			}
		}
		Debug.Log("country : " + country);

		setAnalitics();

		Singleton<AdMobManager>.Instance.Init();

		// Add Event Handlers
		AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
		AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;

		AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;

		AndroidInAppPurchaseManager.Client.AddProduct("gold_20");
		AndroidInAppPurchaseManager.Client.AddProduct("gold_50");
		AndroidInAppPurchaseManager.Client.AddProduct("gold_110");
		AndroidInAppPurchaseManager.Client.AddProduct("gold_400");
		AndroidInAppPurchaseManager.Client.AddProduct("gold_700");
		AndroidInAppPurchaseManager.Client.Connect();
	}
	private void setAnalitics()
	{
	}

	public string getCountry()
	{
		return country;
	}

	public void Read_Account()
	{
		if(Application.platform == RuntimePlatform.Android)
		{
			// On Android, an id of one character or less does nothing here, so TitleManager
			// receives no accountAccess from this call.
			if(Vars.id.Length <= 1) // 정보가 없으면
			{
			}
			else//정보가 있으면
			{
				ReceiveAccount(Vars.id);
			}
		}
		else
		{
			// Outside Android the literal "null" takes the random-id branch in ReceiveAccount.
			ReceiveAccount("null");
		}
	}
	private void ReceiveAccount(string strAccount)
	{
		// Order matters: "restart2" is tested before "restart1", and any text containing "null"
		// also gets a random id.
		if(strAccount.Contains("restart2"))
		{
			GameObject.Find("TitleManager").SendMessage("requestAccount");
		}
		else if(strAccount.Contains("restart1"))//최초 아이디 못받아옴
		{
			// The first "restart1" asks TitleManager again and sets isCheckd; a second one gives
			// up and creates a random id.
			if(isCheckd)
			{
				// Random.Range with ints excludes the upper bound, giving 10000000 to 99999998,
				// e.g. "12345678@player" with nick "12345678".
				Vars.id = Random.Range(10000000,99999999)+"@player";
				PlayerPrefs.SetString("id",Vars.id);
				Vars.nick = Vars.id.Split("@"[0])[0];
				PlayerPrefs.SetString("nick",Vars.nick);
				nextStep();
			}
			else
			{
				GameObject.Find("TitleManager").SendMessage("requestAccount");
				isCheckd = true;
			}
		}
		else if(strAccount.Contains("null"))
		{
			Vars.id = Random.Range(10000000,99999999)+"@player";
			PlayerPrefs.SetString("id",Vars.id);
			Vars.nick = Vars.id.Split("@"[0])[0];
			PlayerPrefs.SetString("nick",Vars.nick);
			nextStep();
		}
		else
		{
			Vars.id = strAccount;
			PlayerPrefs.SetString("id",Vars.id);
			// The nick is the text before the first '@'; an id without '@' becomes its own nick.
			Vars.nick = Vars.id.Split("@"[0])[0];
			PlayerPrefs.SetString("nick",Vars.nick);
			nextStep();
		}
	}
	private void nextStep()
	{
		GameObject.Find("TitleManager").SendMessage("accountAccess",Vars.id,SendMessageOptions.DontRequireReceiver);
	}

	public void submitScore(int Type, int score)
	{
	}

	public bool isInited {
		get {
			return _isInited;
		}
	}

	public void Purchase(string pid, GameObject receiver)
	{
		// One shared field: results of every pending purchase go to the receiver of the most
		// recent Purchase call.
		messageReceiver = receiver;
		AndroidInAppPurchaseManager.Client.Purchase(pid);
	}
	public void consume(string SKU)
	{
		AndroidInAppPurchaseManager.Client.Consume(SKU);
	}
	private void OnProcessingPurchasedProduct(GooglePurchaseTemplate Purchase) {
	}
	private void OnProcessingConsumeProduct(GooglePurchaseTemplate Purchase) {
		messageReceiver.SendMessage("buyComplete");
	}
	private void OnProductPurchased(BillingResult result) {
		if(result.IsSuccess) {
			consume(result.Purchase.SKU);
		} else {
			// Response 7 is handled like success and the SKU is consumed, -1005 reports a cancel,
			// and any other code reports a failure.
			if(result.response == 7)
			{
				consume(result.Purchase.SKU);
			}
			else if(result.response == -1005)
			{
				messageReceiver.SendMessage("buyCancel");
			}
			else
			{
				messageReceiver.SendMessage("buyFailed");
			}
		}
	}

	private void OnProductConsumed(BillingResult result) {
		if(result.IsSuccess) {
			OnProcessingConsumeProduct(result.Purchase);
		} else {
		}
	}

	private void OnBillingConnected(BillingResult result) {

		// Unsubscribes first so this handler runs once per connection attempt.
		AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;

		if(result.IsSuccess) {
			AndroidInAppPurchaseManager.Client.RetrieveProducDetails();
			AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinised;
		} else {
		}
	}

	private void OnRetrieveProductsFinised(BillingResult result) {

		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetrieveProductsFinised;

		// This event is called after we retrieve all information about products from the store
		if(result.IsSuccess) {
			// Set only after product details arrive successfully; a failed connect or lookup
			// leaves isInited false.
			_isInited = true;
			foreach(GoogleProductTemplate template in AndroidInAppPurchaseManager.Client.Inventory.Products) {
				Debug.Log(template.Title);
				Debug.Log(template.OriginalJson);
			}
		} else {
		}
	}
}
