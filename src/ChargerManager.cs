/*
 * Keeps a count of charges saved in PlayerPrefs under "charger_counter". Pack purchases and
 * restores reported by InappManager add to it, and callers spend from it. Every change goes
 * through updateChargesCounter, which notifies onChargesCountChanged listeners and then saves.
 */
using System;
using UnityEngine;

public class ChargerManager : MonoBehaviour
{
	public Action onChargesCountChanged;
	
	private static ChargerManager mInstance = null;
	public static ChargerManager Instance {
		get { return mInstance; }
	}
	
	public int _chargesCount;
	
	private int mChargesCounter;
	
	private void Awake()
	{
		if (mInstance != null) {
			Destroy(gameObject);
			return;
		}
		
		DontDestroyOnLoad(gameObject);
		
		// When no key is stored yet, the inspector value _chargesCount becomes the starting
		// balance.
		mChargesCounter = PlayerPrefs.GetInt("charger_counter", _chargesCount);
		
		mInstance = this;
		
		// Restores use the same handler, so a restored pack also adds its item count.
		InappManager.Instance.onItemPurchased += onItemPurchased;
		InappManager.Instance.onItemRestored += onItemPurchased;
	}
	
	private void OnDestroy()
	{
		InappManager.Instance.onItemPurchased -= onItemPurchased;
		InappManager.Instance.onItemRestored -= onItemPurchased;
	}
	
	private void onItemPurchased(InappManager.IAPItem item)
	{
		switch (item)
		{
		case InappManager.IAPItem.Charges_1:
		case InappManager.IAPItem.Charges_2:
		case InappManager.IAPItem.Charges_3:
			addChargers(InappManager.Instance.getItemCount(item));
			break;
		}
	}
	
	public int getChargesLeft()
	{
		return mChargesCounter;
	}
	
	public void addChargers(int count)
	{
		mChargesCounter += count;
		updateChargesCounter();
	}
	
	public bool spendChargers(int count)
	{
		// A short balance leaves the counter untouched: with 2 left, spending 3 returns false,
		// while spending 2 leaves 0.
		if (mChargesCounter < count) return false;
		mChargesCounter -= count;
		updateChargesCounter();
		
		return true;
	}
	
	private void updateChargesCounter()
	{
		if (onChargesCountChanged != null) onChargesCountChanged();
		PlayerPrefs.SetInt("charger_counter", mChargesCounter);
		PlayerPrefs.Save();
	}
}
