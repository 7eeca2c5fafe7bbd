/*
 * Fills a fixed set of in-app purchase rows for buying lives, matching row i to product i and
 * adding text from the remote product properties held by LivesStoreManager. It carries the same
 * Facebook ask-friends flow as the countdown menu: subscribe, then either show the request dialog
 * or log in first. Recipients are then parsed from the returned URL and the handlers unsubscribe.
 * LockScreen and UnlockScreen have empty bodies here, so the UnlockScreen call on unserve does
 * nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Prime31;

public class LivesPurchaseMenu : MonoBehaviour, GameScreen
{
    public IAPListItem[] purchaseListItems;

	void Awake()
	{
	    UIButton button = transform.Find("Global/Close").GetComponent<UIButton>();
	    button.scriptWithMethodToInvoke = this;
	}

    public void UpdateInventory(List<StoreKitProduct> products, string bestDealSku)
    {
		// Rows are filled only when there are at least as many as products; otherwise nothing is
		// updated. Extra rows keep their old contents.
		if (purchaseListItems != null && purchaseListItems.Length >= products.Count)
		{
	        for (int i = 0; i < products.Count; ++i)
	        {
	            StoreKitProduct product = products[i];
	            IAPListItem control = purchaseListItems[i];

				// The best deal is matched by SKU, and only the matching row gets the best-deal
				// label.
				bool isBestDeal = product.productIdentifier == bestDealSku;
	            if(isBestDeal)
	            {
	                control.miscText.Text = Translations.Xlat("bestdeal");
	            }

				Properties iap = LivesStoreManager.instance.GetRemoteProduct(product.productIdentifier);
	            // Without remote properties, setProduct is skipped, but the row still gets the
	            // best-deal flag and the store manager.
	            if (iap != null)
				{
					control.setProduct(product, null, iap, true);
					
					// A remote displaystring wins. Otherwise the bounty is shown with group
					// separators, for example 1500 as "1,500" in an English culture.
					if (!iap.ContainsKey("displaystring"))
					{
						control.setDescription("" + iap.GetInt("bounty").ToString("n0"));
					}
					else
					{
						control.setDescription(iap.GetString("displaystring"));
					}
				}

		        control.setBestDeal(isBestDeal);
				control.setStoreManager(LivesStoreManager.instance);
			}
		}
    }

    public void LockScreen(string text)
    {}

    public void UnlockScreen()
    {}

	private void OnFacebookLogin()
	{
		FacebookManager.sessionOpenedEvent -= OnFacebookLogin;
		FacebookManager.loginFailedEvent -= OnFacebookLoginFailed;
		
		FacebookAskFriends();
	}
	
	private void OnFacebookLoginFailed(P31Error error)
	{
		FacebookManager.sessionOpenedEvent -= OnFacebookLogin;
		FacebookManager.loginFailedEvent -= OnFacebookLoginFailed;
	}


	void FacebookAskFriends()
	{
		if (FacebookTournament.isFacebookConnected)
		{
			FacebookManager.dialogCompletedWithUrlEvent += OnFacebookLivesRequestSent;
			FacebookManager.dialogFailedEvent += OnFacebookLivesRequestFailed;
			FacebookFacade.instance.ShowDialog("apprequests", new Dictionary<string, string> () { { "title" , LocalText.GetLocalizedString("askfriendsforlives") }, { "message" , LocalText.GetLocalizedString("pleasesendlife") },  {"data", "lifeRequest"} } );
		}
		else
		{
			// Login success re-enters this method through OnFacebookLogin; failure only
			// unsubscribes.
			FacebookManager.sessionOpenedEvent += OnFacebookLogin;
			FacebookManager.loginFailedEvent += OnFacebookLoginFailed;
			
			MainMenuManager.instance.onFaceBookButtonPressed();
		}
	}

	void OnFacebookLivesRequestSent( string url )
	{
		int count = 0;

		// Collects percent-encoded "[0]=", "[1]=" and later values in order until an index is
		// missing. Each value ends at the next "&" or at the end of the URL.
		string userToSearch = "%5B" + count + "%5D=";
		while( url.Contains(userToSearch) )
		{
			int startIndex = url.IndexOf(userToSearch) + userToSearch.Length;
			int endIndex = url.IndexOf("&", startIndex);
			if (endIndex < 0)
			{
				endIndex = url.Length;
			}
			LivesMessageManager.instance.LifeRequestedFromUser( url.Substring(startIndex, endIndex - startIndex));
			userToSearch = "%5B" + ++count + "%5D=";
		}
		
		if (count > 0)
		{
			PlayerData.instance.lifeRequestCount += count;
			NetworkManager.Instance.SendLivesRequested(count);
		}

		FacebookManager.dialogCompletedWithUrlEvent -= OnFacebookLivesRequestSent;
		FacebookManager.dialogFailedEvent -= OnFacebookLivesRequestFailed;
	}
	
	void OnFacebookLivesRequestFailed(P31Error error)
	{
		FacebookManager.dialogCompletedWithUrlEvent -= OnFacebookLivesRequestSent;
		FacebookManager.dialogFailedEvent -= OnFacebookLivesRequestFailed;
	}

	public void userPressedEscape()
	{
		FlowManager.instance.popPanel();
	}

	public void appEnteredForeground()
	{}

	public void servePanel()
	{}

	public void unservePanel()
	{
        UnlockScreen();
	}
}
