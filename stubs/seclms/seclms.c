/*
 * Stand-in for seclms.dll, the native licence library that SeclmsWrapper and SLMClient import;
 * the real one can't be had. It reads its own plain-text licence format (key=value lines, see
 * README.md), not the real one. It holds no maker's key, so secLms_Manager_verifyActKey never
 * passes. It does no networking: its online calls answer as a licence server that has issued
 * no licence, so activation and every other server call are refused.
 * seclms.targets beside it builds it into the output folder of each project that runs it.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

/* the codes of secLms_ErrorCode (SecLmsCommonWeb.cs) that this stand-in returns */
enum {
	kSecLms_Error_NoMoreMemory = 1,
	kSecLms_Error_NullPointer = 3,
	kSecLms_Error_InvalidParameter = 4,
	kSecLms_Error_HttpInit = 9,
	kSecLms_Error_Load_Pubkey = 12,
	kSecLms_Error_FileOpen = 16,
	kSecLms_Error_File_Not_Found = 20,
	kSecLms_Error_Syntax = 22,
	kSecLms_Error_OutofIndex = 26,
	kSecLms_Error_NotExistActivation = 11002,
	kSecLms_Error_NotExistLicenseIssueRecord = 12000
};

typedef struct { void *state; } secLms_Manager;
typedef struct { unsigned int size; char **items; } secLms_PtrArray;
typedef struct { char *company, *division, *addr, *tel, *mail, *remarks; } secLms_SiteInfo;

/* what secLms_Manager_init allocates */
typedef struct {
	char **keys, **values; /* the loaded licence, in file order */
	size_t count;
	char **codes; /* product codes, in the order they first appear */
	size_t codeCount;
	char *returned; /* the string a getter handed out last */
	char *lmsUrl, *proxyUrl;
	int timeout, connectionTimeout;
} State;

static char *errorStack; /* "<function>: <code>" lines, process-wide */
static char *returnedWithoutManager; /* what a getter on a zero handle handed out last */

static int fail(const char *function, int code)
{
	size_t used = errorStack ? strlen(errorStack) : 0;
	char line[128];
	int length = snprintf(line, sizeof line, "%s: %d\n", function, code);
	char *grown = realloc(errorStack, used + length + 1);
	if (grown) {
		memcpy(grown + used, line, length + 1);
		errorStack = grown;
	}
	return code;
}

static State *state(secLms_Manager *manager, const char *function)
{
	if (manager && manager->state)
		return manager->state;
	fail(function, kSecLms_Error_NullPointer);
	return NULL;
}

static int blank(const char *text)
{
	return !text || !*text;
}

static char *copy(const char *text)
{
	return text ? strdup(text) : NULL;
}

/* hands out a string the library owns until the manager's next getter call */
static const char *keep(State *s, char *owned)
{
	char **slot = s ? &s->returned : &returnedWithoutManager;
	free(*slot);
	return *slot = owned;
}

static const char *give(State *s, const char *value, const char *defaultValue)
{
	return keep(s, copy(value ? value : defaultValue));
}

static const char *find(State *s, const char *key)
{
	const char *value = NULL;
	for (size_t i = 0; s && i < s->count; i++)
		if (!strcmp(s->keys[i], key))
			value = s->values[i];
	return value;
}

/* package.<field> when code is NULL, else product.<code>.<field> */
static const char *findField(State *s, const char *code, const char *field)
{
	if (!s || !field)
		return NULL;
	size_t size = strlen(field) + (code ? strlen(code) : 0) + sizeof "product..";
	char *key = malloc(size);
	if (!key)
		return NULL;
	if (code)
		snprintf(key, size, "product.%s.%s", code, field);
	else
		snprintf(key, size, "package.%s", field);
	const char *value = find(s, key);
	free(key);
	return value;
}

static const char *dateTime(State *s, const char *code, const char *dateField, const char *timeField, const char *defaultValue)
{
	const char *date = findField(s, code, dateField), *time = findField(s, code, timeField);
	if (!date || !time)
		return give(s, NULL, defaultValue);
	char *joined = malloc(strlen(date) + strlen(time) + 2);
	if (joined)
		sprintf(joined, "%s %s", date, time);
	return keep(s, joined);
}

static int hasProduct(State *s, const char *code, size_t length)
{
	for (size_t i = 0; i < s->codeCount; i++)
		if (strlen(s->codes[i]) == length && !strncmp(s->codes[i], code, length))
			return 1;
	return 0;
}

static void unload(State *s)
{
	for (size_t i = 0; i < s->count; i++) {
		free(s->keys[i]);
		free(s->values[i]);
	}
	for (size_t i = 0; i < s->codeCount; i++)
		free(s->codes[i]);
	free(s->keys);
	free(s->values);
	free(s->codes);
	s->keys = s->values = s->codes = NULL;
	s->count = s->codeCount = 0;
}

static int add(State *s, const char *line, size_t keyLength, const char *value, size_t valueLength)
{
	char **keys = realloc(s->keys, (s->count + 1) * sizeof *keys);
	if (keys)
		s->keys = keys;
	char **values = realloc(s->values, (s->count + 1) * sizeof *values);
	if (values)
		s->values = values;
	if (!keys || !values)
		return 0;
	s->keys[s->count] = strndup(line, keyLength);
	s->values[s->count++] = strndup(value, valueLength);

	size_t prefix = strlen("product.");
	if (keyLength <= prefix || strncmp(line, "product.", prefix))
		return 1;
	const char *code = line + prefix;
	const char *dot = memchr(code, '.', keyLength - prefix);
	if (!dot || hasProduct(s, code, dot - code))
		return 1;
	char **codes = realloc(s->codes, (s->codeCount + 1) * sizeof *codes);
	if (!codes)
		return 0;
	s->codes = codes;
	s->codes[s->codeCount++] = strndup(code, dot - code);
	return 1;
}

/* reads key=value lines, LF or CR LF; blank lines and lines starting with '#' are skipped */
static int load(State *s, const char *text, size_t size, const char *function)
{
	const char *end = text + size;
	unload(s);
	for (const char *line = text; line < end;) {
		const char *stop = memchr(line, '\n', end - line);
		const char *next = stop ? stop + 1 : end;
		if (!stop)
			stop = end;
		if (stop > line && stop[-1] == '\r')
			stop--;
		const char *first = line;
		while (first < stop && (*first == ' ' || *first == '\t'))
			first++;
		if (first < stop && *line != '#') {
			const char *equals = memchr(line, '=', stop - line);
			if (!equals) {
				unload(s);
				return fail(function, kSecLms_Error_Syntax);
			}
			if (!add(s, line, equals - line, equals + 1, stop - equals - 1)) {
				unload(s);
				return fail(function, kSecLms_Error_NoMoreMemory);
			}
		}
		line = next;
	}
	return 0;
}

int secLms_init(void)
{
	return 0;
}

int secLms_clean(void)
{
	free(errorStack);
	errorStack = NULL;
	return 0;
}

int secLms_Manager_init(secLms_Manager *manager)
{
	manager->state = calloc(1, sizeof(State));
	return manager->state ? 0 : fail(__func__, kSecLms_Error_NoMoreMemory);
}

int secLms_Manager_clean(secLms_Manager *manager)
{
	State *s = state(manager, __func__);
	if (!s)
		return kSecLms_Error_NullPointer;
	unload(s);
	free(s->returned);
	free(s->lmsUrl);
	free(s->proxyUrl);
	free(s);
	manager->state = NULL;
	return 0;
}

int secLms_Manager_loadFromFile(secLms_Manager *manager, const char *fileName)
{
	State *s = state(manager, __func__);
	if (!s)
		return kSecLms_Error_NullPointer;
	FILE *file = fileName ? fopen(fileName, "rb") : NULL;
	if (!file)
		return fail(__func__, kSecLms_Error_File_Not_Found);
	fseek(file, 0, SEEK_END);
	long size = ftell(file);
	rewind(file);
	char *text = size > 0 ? malloc(size) : NULL;
	size_t got = text ? fread(text, 1, size, file) : 0;
	fclose(file);
	int result = load(s, text ? text : "", got, __func__);
	free(text);
	return result;
}

int secLms_Manager_loadFromBuf(secLms_Manager *manager, const char *buf, unsigned int bufSize)
{
	State *s = state(manager, __func__);
	if (!s)
		return kSecLms_Error_NullPointer;
	size_t size = buf ? strnlen(buf, bufSize) : 0;
	if (!size)
		return fail(__func__, kSecLms_Error_InvalidParameter);
	return load(s, buf, size, __func__);
}

/* a licence check: without the maker's public key no activation key can pass */
int secLms_Manager_verifyActKey(secLms_Manager *manager)
{
	State *s = state(manager, __func__);
	if (!s)
		return kSecLms_Error_NullPointer;
	return fail(__func__, find(s, "actKey") ? kSecLms_Error_Load_Pubkey : kSecLms_Error_NotExistActivation);
}

const char *secLms_Manager_getLicenseKey(secLms_Manager *manager, const char *defaultValue)
{
	State *s = state(manager, __func__);
	return give(s, find(s, "licenseKey"), defaultValue);
}

const char *secLms_Manager_getHWKey(secLms_Manager *manager, const char *defaultValue)
{
	State *s = state(manager, __func__);
	return give(s, find(s, "hwKey"), defaultValue);
}

#define PACKAGE_GETTER(function, field) \
	const char *secLms_Manager_package_##function(secLms_Manager *manager, const char *defaultValue) \
	{ \
		State *s = state(manager, __func__); \
		return give(s, findField(s, NULL, field), defaultValue); \
	}
PACKAGE_GETTER(getName, "name")
PACKAGE_GETTER(getCode, "code")
PACKAGE_GETTER(getStartDate, "startDate")
PACKAGE_GETTER(getEndDate, "endDate")
PACKAGE_GETTER(getStartTime, "startTime")
PACKAGE_GETTER(getEndTime, "endTime")

#define PRODUCT_GETTER(function, field) \
	const char *secLms_Manager_product_##function(secLms_Manager *manager, const char *productCode, const char *defaultValue) \
	{ \
		State *s = state(manager, __func__); \
		return give(s, findField(s, productCode, field), defaultValue); \
	}
PRODUCT_GETTER(getName, "name")
PRODUCT_GETTER(getType, "type")
PRODUCT_GETTER(getStartDate, "startDate")
PRODUCT_GETTER(getEndDate, "endDate")
PRODUCT_GETTER(getStartTime, "startTime")
PRODUCT_GETTER(getEndTime, "endTime")

const char *secLms_Manager_package_getStartDateTime(secLms_Manager *manager, const char *defaultValue)
{
	return dateTime(state(manager, __func__), NULL, "startDate", "startTime", defaultValue);
}

const char *secLms_Manager_package_getEndDateTime(secLms_Manager *manager, const char *defaultValue)
{
	return dateTime(state(manager, __func__), NULL, "endDate", "endTime", defaultValue);
}

const char *secLms_Manager_product_getStartDateTime(secLms_Manager *manager, const char *productCode, const char *defaultValue)
{
	return dateTime(state(manager, __func__), productCode, "startDate", "startTime", defaultValue);
}

const char *secLms_Manager_product_getEndDateTime(secLms_Manager *manager, const char *productCode, const char *defaultValue)
{
	return dateTime(state(manager, __func__), productCode, "endDate", "endTime", defaultValue);
}

const char *secLms_Manager_product_getString(secLms_Manager *manager, const char *productCode, const char *keyName, const char *defaultValue)
{
	State *s = state(manager, __func__);
	return give(s, findField(s, productCode, keyName), defaultValue);
}

const char *secLms_Manager_product_getCode(secLms_Manager *manager, const char *productCode, const char *defaultValue)
{
	State *s = state(manager, __func__);
	int held = s && productCode && hasProduct(s, productCode, strlen(productCode));
	return give(s, held ? productCode : NULL, defaultValue);
}

/* -1 in the licence stands for kSecLms_Unlimited */
int secLms_Manager_product_getMaxClients(secLms_Manager *manager, const char *productCode, int defaultValue)
{
	State *s = state(manager, __func__);
	const char *value = findField(s, productCode, "maxClients");
	char *end;
	long number = value ? strtol(value, &end, 10) : 0;
	return value && *value && !*end ? (int)number : defaultValue;
}

int secLms_Manager_package_getProductCount(secLms_Manager *manager, unsigned int *count)
{
	State *s = state(manager, __func__);
	if (!s)
		return kSecLms_Error_NullPointer;
	*count = (unsigned int)s->codeCount;
	return 0;
}

const char *secLms_Manager_package_getProductCode(secLms_Manager *manager, int index, const char *defaultValue)
{
	State *s = state(manager, __func__);
	int inRange = s && index >= 0 && (size_t)index < s->codeCount;
	if (s && !inRange)
		fail(__func__, kSecLms_Error_OutofIndex);
	return give(s, inRange ? s->codes[index] : NULL, defaultValue);
}

int secLms_Manager_getProductCodes(secLms_Manager *manager, secLms_PtrArray *arr)
{
	State *s = state(manager, __func__);
	if (!s)
		return kSecLms_Error_NullPointer;
	arr->size = 0;
	arr->items = s->codeCount ? malloc(s->codeCount * sizeof *arr->items) : NULL;
	if (s->codeCount && !arr->items)
		return fail(__func__, kSecLms_Error_NoMoreMemory);
	for (; arr->size < s->codeCount; arr->size++)
		arr->items[arr->size] = strdup(s->codes[arr->size]);
	return 0;
}

static int storeUrl(State *s, char **slot, const char *url, const char *function)
{
	if (!s)
		return kSecLms_Error_NullPointer;
	if (blank(url))
		return fail(function, kSecLms_Error_InvalidParameter);
	free(*slot);
	*slot = strdup(url);
	return 0;
}

int secLms_Manager_setLmsUrl(secLms_Manager *manager, const char *url)
{
	State *s = state(manager, __func__);
	return storeUrl(s, s ? &s->lmsUrl : NULL, url, __func__);
}

int secLms_Manager_setProxyUrl(secLms_Manager *manager, const char *proxyUrl)
{
	State *s = state(manager, __func__);
	return storeUrl(s, s ? &s->proxyUrl : NULL, proxyUrl, __func__);
}

void secLms_Manager_setTimeout(secLms_Manager *manager, int sec)
{
	State *s = state(manager, __func__);
	if (s)
		s->timeout = sec;
}

void secLms_Manager_setConnectionTimeout(secLms_Manager *manager, int sec)
{
	State *s = state(manager, __func__);
	if (s)
		s->connectionTimeout = sec;
}

/*
 * Every server call ends here. There is no network: the stand-in answers as a licence server
 * that has issued no licence. Out parameters are left as they were.
 */
static int refuse(secLms_Manager *manager, const char *function, int invalidParameter, int needsActKey)
{
	State *s = state(manager, function);
	if (!s)
		return kSecLms_Error_NullPointer;
	if (invalidParameter)
		return fail(function, kSecLms_Error_InvalidParameter);
	if (!s->lmsUrl)
		return fail(function, kSecLms_Error_HttpInit);
	if (needsActKey && !find(s, "actKey"))
		return fail(function, kSecLms_Error_NotExistActivation);
	return fail(function, kSecLms_Error_NotExistLicenseIssueRecord);
}

int secLms_Manager_activate(secLms_Manager *manager, const char *license, const char *hwKey, secLms_SiteInfo *siteInfo, int mode)
{
	return refuse(manager, __func__, blank(license) || blank(hwKey), 0);
}

int secLms_Manager_activateBulk(secLms_Manager *manager, const char *license, const char *hwKey, secLms_SiteInfo *siteInfo, int mode, int actCount)
{
	return refuse(manager, __func__, blank(license) || blank(hwKey) || actCount < 1, 0);
}

int secLms_Manager_reactivate(secLms_Manager *manager, const char *license, const char *hwKey)
{
	return refuse(manager, __func__, blank(license) || blank(hwKey), 0);
}

int secLms_Manager_deactivate(secLms_Manager *manager)
{
	return refuse(manager, __func__, 0, 1);
}

int secLms_Manager_checkUpdate(secLms_Manager *manager, const char *productId, const char *platform, const char *localVersion, char **serverVersion, char **downUrl, char **fileSize)
{
	return refuse(manager, __func__, blank(productId), 1);
}

int secLms_Manager_checkUpdate_noneActKey(secLms_Manager *manager, const char *productId, const char *platform, const char *localVersion, char **serverVersion, char **downUrl, char **fileSize)
{
	return refuse(manager, __func__, blank(productId), 0);
}

int secLms_Manager_report(secLms_Manager *manager, const char *productId, const char *productVersion, const char *msg)
{
	return refuse(manager, __func__, blank(productId), 0);
}

int secLms_Manager_serverTime(secLms_Manager *manager, char **time)
{
	return refuse(manager, __func__, 0, 0);
}

int secLms_Manager_getSiteInfo(secLms_Manager *manager, const char *license, secLms_SiteInfo *siteInfo)
{
	return refuse(manager, __func__, blank(license), 0);
}

int secLms_Manager_getActCount(secLms_Manager *manager, const char *license, void **amount, void **remaining)
{
	return refuse(manager, __func__, blank(license), 0);
}

const char *secLms_Manager_getActKey(secLms_Manager *manager)
{
	State *s = state(manager, __func__);
	return give(s, find(s, "actKey"), NULL);
}

int secLms_Manager_saveActKey(secLms_Manager *manager, const char *fileName)
{
	State *s = state(manager, __func__);
	if (!s)
		return kSecLms_Error_NullPointer;
	const char *actKey = find(s, "actKey");
	if (!actKey)
		return fail(__func__, kSecLms_Error_NotExistActivation);
	FILE *file = fileName ? fopen(fileName, "w") : NULL;
	if (!file)
		return fail(__func__, kSecLms_Error_FileOpen);
	fputs(actKey, file);
	fclose(file);
	return 0;
}

/* no deactivation key is made without the maker's key */
const char *secLms_Manager_generateDeActKey(secLms_Manager *manager)
{
	State *s = state(manager, __func__);
	if (s)
		fail(__func__, find(s, "actKey") ? kSecLms_Error_Load_Pubkey : kSecLms_Error_NotExistActivation);
	return NULL;
}

int secLms_PtrArray_clean(secLms_PtrArray *arr)
{
	for (unsigned int i = 0; i < arr->size; i++)
		free(arr->items[i]);
	free(arr->items);
	arr->items = NULL;
	arr->size = 0;
	return 0;
}

int secLms_SiteInfo_init(secLms_SiteInfo *siteInfo)
{
	memset(siteInfo, 0, sizeof *siteInfo);
	return 0;
}

int secLms_SiteInfo_clean(secLms_SiteInfo *siteInfo)
{
	char **fields[] = { &siteInfo->company, &siteInfo->division, &siteInfo->addr, &siteInfo->tel, &siteInfo->mail, &siteInfo->remarks };
	for (size_t i = 0; i < sizeof fields / sizeof *fields; i++) {
		free(*fields[i]);
		*fields[i] = NULL;
	}
	return 0;
}

/* the strings are kept as the caller encoded them (SeclmsWrapper sends UTF-8) */
int secLms_SiteInfo_set(secLms_SiteInfo *siteInfo, const char *company, const char *division, const char *addr, const char *tel, const char *mail, const char *remarks)
{
	secLms_SiteInfo_clean(siteInfo);
	siteInfo->company = copy(company);
	siteInfo->division = copy(division);
	siteInfo->addr = copy(addr);
	siteInfo->tel = copy(tel);
	siteInfo->mail = copy(mail);
	siteInfo->remarks = copy(remarks);
	return 0;
}

char *secLms_ErrorStack_dump(void)
{
	char *text = errorStack ? errorStack : strdup("");
	errorStack = NULL;
	return text;
}

void secLms_free(void *ptr)
{
	free(ptr);
}
