/*
 * Runs the home screen. It enables touch input, shows the tutorial on first start using a
 * PlayerPrefs flag, and routes buttons to settings, the tutorial, the premium popup or the
 * characters scene. Premium buttons are refreshed on start, when the store finishes initialising,
 * and when Premium is bought or restored.
 */
using UnityEngine;

public class HomeController : MonoBehaviour 
{
	public SettingsController _settingsController;
	public TutorialScreen _tutorialScreen;
	public PremiumPopup _premiumPopup;
	
	public SceneEffect _transitionEffect;
	
	public Button _buttonPremium;
	public Button _buttonInfoBig;
	public Button _buttonInfoSmall;
	
	void Start()
	{
		TouchController.Instance.setInputEnabled(true);
		
		if (PlayerPrefs.GetInt("shown_firsttime_tutorial", 0) == 0)
		{
			_tutorialScreen.show();
			// The flag is saved immediately, so later starts skip the tutorial.
			PlayerPrefs.SetInt("shown_firsttime_tutorial", 1);
			PlayerPrefs.Save();
		}
		
		refreshPremium();
		
		// to avoid unnecessary showing
		InappManager.Instance.onIAPManagerInitialized += refreshPremium;
		InappManager.Instance.onItemPurchased += onItemBought;
		InappManager.Instance.onItemRestored += onItemBought;
	}
	
	private void OnDestroy()
	{
		// Removes the handlers added in Start so they are not called after this object is
		// destroyed.
		InappManager.Instance.onIAPManagerInitialized -= refreshPremium;
		InappManager.Instance.onItemPurchased -= onItemBought;
		InappManager.Instance.onItemRestored -= onItemBought;
	}
	
	private void onItemBought(InappManager.IAPItem item)
	{
		if (item == InappManager.IAPItem.Premium) refreshPremium();
	}
	
	private void refreshPremium()
	{
		var bPremium = GameController.Instance.hasPremiumVersion();
		// Without premium, the premium and small info buttons show; with it, only the big info
		// button shows.
		_buttonPremium.gameObject.SetActive(!bPremium);
		_buttonInfoSmall.gameObject.SetActive(!bPremium);
		_buttonInfoBig.gameObject.SetActive(bPremium);
	}
	
	public void onInfoPressed()
	{
		_tutorialScreen.show();
	}
	
	public void onStartPressed()
	{
		_transitionEffect.transitionTo(GameController.Instance.getScene(GameController.SceneType.Characters));
	}
	
	public void onPremiumPressed()
	{
		_premiumPopup.show();
	}
	
	public void onSettingsPressed()
	{
		_settingsController.show();
	}
}
