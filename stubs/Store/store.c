/* Store stand-in: the phone's store that IAP and RestoreCallBack reach through DllImport("__Internal").
   The store is a billing service and is not rebuilt here: it always answers unpaid and buys or restores nothing. */
#include <stdio.h>

/* Calls received, for the tests to see that the game's calls reach the store. */
static int s_calls;

int StoreCalls(void)
{
	return s_calls;
}

int CanPurchase(void)
{
	s_calls++;
	return 0;
}

void BuyPro(int index)
{
	s_calls++;
	printf("Store stand-in: BuyPro(%d) refused, nothing bought\n", index);
	fflush(stdout);
}

void restoreCallBack(void)
{
	s_calls++;
	printf("Store stand-in: restore found no purchases\n");
	fflush(stdout);
}
