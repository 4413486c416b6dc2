/* Store stand-in: the phone's store that IAP and RestoreCallBack reach through DllImport("__Internal").
   The store is a billing service and is not rebuilt here: it always answers unpaid and buys or restores nothing. */
#include <stdio.h>

int CanPurchase(void)
{
	return 0;
}

void BuyPro(int index)
{
	printf("Store stand-in: BuyPro(%d) refused, nothing bought\n", index);
	fflush(stdout);
}

void restoreCallBack(void)
{
	printf("Store stand-in: restore found no purchases\n");
	fflush(stdout);
}
