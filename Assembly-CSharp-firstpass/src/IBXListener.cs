public interface IBXListener
{
	void onAdLoadClosed();
	void onAdWinClosed();
	void onAdLoseClosed();
	void onAdExitClosed();
	void onAdRewardedClosed(bool shouldGiveReward);
}
