/*
 * Declares the callbacks for each stage of an ad: reward with an amount, load, load failure,
 * opening, closing and leaving the app.
 */
namespace AppodealAds.Unity.Common
{

    interface IAdListener {
        
        void FireRewardUser(int amount);

        void FireAdLoaded();

        void FireAdFailedToLoad(string message);

        void FireAdOpened();

        void FireAdClosing();

        void FireAdClosed();

        void FireAdLeftApplication();
    }
}
