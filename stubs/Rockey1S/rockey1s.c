/*
 * Stand-in for the Rockey1S dongle driver (Rockey1S.dll / Rockey1S_64.dll), which is never
 * present here. It finds no dongle: R1_Find reports none attached, and every call on a device
 * fails, since no device can be opened. Built into libRockey1S.so and libRockey1S_64.so.
 */
#include <stdint.h>

/* The stand-in's own error code for "no such device". */
#define R1_STANDIN_NO_DEVICE 0x0F000001

int R1_Find(const uint8_t *pid, int64_t *count)
{
    (void)pid;
    if (count)
        *count = 0;
    return 0;
}

int R1_Open(void **handle, const uint8_t *pid, int32_t index)
{
    (void)handle; (void)pid; (void)index;
    return R1_STANDIN_NO_DEVICE;
}

int R1_Close(void *handle)
{
    (void)handle;
    return R1_STANDIN_NO_DEVICE;
}

int R1_GetVersion(void *handle, uint8_t *major, uint8_t *minor)
{
    (void)handle; (void)major; (void)minor;
    return R1_STANDIN_NO_DEVICE;
}

int R1_GetHID(void *handle, uint8_t *hid)
{
    (void)handle; (void)hid;
    return R1_STANDIN_NO_DEVICE;
}

int R1_VerifyUserPin(void *handle, const uint8_t *pin, uint8_t *tryCount)
{
    (void)handle; (void)pin; (void)tryCount;
    return R1_STANDIN_NO_DEVICE;
}

int R1_Read(void *handle, int16_t offset, int16_t length, uint8_t *buf, int16_t *len, uint8_t type)
{
    (void)handle; (void)offset; (void)length; (void)buf; (void)type;
    if (len)
        *len = 0;
    return R1_STANDIN_NO_DEVICE;
}

int R1_Write(void *handle, int16_t offset, int16_t length, const uint8_t *buf, int16_t *len, uint8_t type)
{
    (void)handle; (void)offset; (void)length; (void)buf; (void)type;
    if (len)
        *len = 0;
    return R1_STANDIN_NO_DEVICE;
}

int R1_LEDControl(void *handle, uint8_t flag)
{
    (void)handle; (void)flag;
    return R1_STANDIN_NO_DEVICE;
}

int R1_ResetSecurityState(void *handle)
{
    (void)handle;
    return R1_STANDIN_NO_DEVICE;
}

int R1_TDesEnc(void *handle, uint8_t id, uint8_t *buf, int32_t len)
{
    (void)handle; (void)id; (void)buf; (void)len;
    return R1_STANDIN_NO_DEVICE;
}

int R1_TDesDec(void *handle, uint8_t id, uint8_t *buf, int32_t len)
{
    (void)handle; (void)id; (void)buf; (void)len;
    return R1_STANDIN_NO_DEVICE;
}

int R1_RSAEnc(void *handle, uint8_t flag, uint8_t id, uint8_t *buf, int32_t len)
{
    (void)handle; (void)flag; (void)id; (void)buf; (void)len;
    return R1_STANDIN_NO_DEVICE;
}

int R1_RSADec(void *handle, uint8_t flag, uint8_t id, uint8_t *buf, int32_t len)
{
    (void)handle; (void)flag; (void)id; (void)buf; (void)len;
    return R1_STANDIN_NO_DEVICE;
}

int R1_SetCounter(void *handle, uint8_t count)
{
    (void)handle; (void)count;
    return R1_STANDIN_NO_DEVICE;
}

int R1_GetCounter(void *handle, uint8_t *count)
{
    (void)handle; (void)count;
    return R1_STANDIN_NO_DEVICE;
}

int R1_Update(void *handle, const uint8_t *package, int16_t len)
{
    (void)handle; (void)package; (void)len;
    return R1_STANDIN_NO_DEVICE;
}
