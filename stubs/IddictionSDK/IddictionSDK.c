/* Stand-in for the native IddictionSDK library (cross-promotion interstitials and grid): an ad
   service that is not rebuilt. It answers "not available": initialising reports that error,
   nothing is ever available or open, and a present call is dismissed at once. Built by
   stubs/Stubs.csproj with the machine's C compiler. Returned strings are malloc'd, as the
   marshaller frees them. */
#include <stdlib.h>
#include <string.h>

typedef void (*idd_completion_callback_t)(void *context);
typedef void (*idd_error_callback_t)(const char *error, void *context);
typedef void (*idd_event_callback_t)(unsigned int eventType, void *context);

static const char *not_available = "not available";
static char *app_id, *app_secret;

static char *copy(const char *s) { return strdup(s ? s : ""); }

void IDDInitialize(const char *appID, const char *appSecret, idd_error_callback_t callback, void *context)
{
	free(app_id);
	free(app_secret);
	app_id = copy(appID);
	app_secret = copy(appSecret);
	if (callback)
		callback(not_available, context);
}

char *IDDGetAppID(void) { return copy(app_id); }
char *IDDGetAppSecret(void) { return copy(app_secret); }
char *IDDGetSessionID(void) { return copy(""); }
unsigned char IDDIsInitialized(void) { return 0; }
char *IDDInitializationError(void) { return copy(not_available); }

void IDDSetPromotionsEventHandler(idd_event_callback_t callback, void *context) { (void)callback; (void)context; }
void IDDDefaultPromotions(void) {}
void IDDInitializePromotions(void) {}

void IDDPresentInterstitial(idd_completion_callback_t callback, void *context)
{
	if (callback)
		callback(context);
}
void IDDDismissInterstitial(void) {}
unsigned char IDDIsInterstitialOpen(void) { return 0; }
unsigned char IDDIsInterstitialAvailable(void) { return 0; }

void IDDPresentPullableGrid(unsigned char openAutomatically, idd_completion_callback_t callback, void *context)
{
	(void)openAutomatically;
	if (callback)
		callback(context);
}
void IDDPresentGrid(idd_completion_callback_t callback, void *context)
{
	if (callback)
		callback(context);
}
void IDDDismissGrid(void) {}
void IDDShowGridPullHandle(unsigned char bounce) { (void)bounce; }
void IDDHideGridPullHandle(void) {}
unsigned char IDDIsGridOpen(void) { return 0; }
unsigned char IDDIsGridVisible(void) { return 0; }
unsigned char IDDIsGridAvailable(void) { return 0; }
