/* Stand-in for the PCIE9759C card's driver library PCIE9759C_32.DLL, for machines with no card.
 * It is not the driver: it plays one card at logical ID 0 whose signal comes from a text file, and
 * holds only the seven functions that src/Program.cs calls.
 * The setting PCIE9759C_SAMPLES (an environment variable) names that file: whitespace-separated
 * signed 16-bit raw codes as the card delivers them, channels interleaved in scan order
 * (CH0 CH1 CH2 CH3 CH0 ...). Reads take the file as one stream that starts again at its beginning,
 * and each read takes as long as the card needs to gather its samples at the Frequency that
 * PCIE9759C_InitDeviceAD set. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <time.h>

#define PCIE9759C_AD_MAX_CHANNELS 4

typedef int32_t BOOL; /* a C# bool is marshalled as a 4-byte int */

/* Field for field as PCIE9759C.PCIE9759C_PARA_AD in src/PCIE9759C.cs. */
typedef struct
{
    int32_t bChannelArray[PCIE9759C_AD_MAX_CHANNELS];
    int32_t InputRange[PCIE9759C_AD_MAX_CHANNELS];
    int32_t RefGround[PCIE9759C_AD_MAX_CHANNELS];
    int32_t Frequency;
    int32_t TriggerMode;
    int32_t TriggerType;
    int32_t TriggerDir;
    int32_t TriggerSource;
    int32_t TrigLevelVolt;
    int32_t TrigWindow;
    int32_t RefClkSrc;
    int32_t CnvClkSrc;
    int32_t bClockOutput;
    int32_t SyncTrigSrc;
    int32_t bMasterEn;
} PCIE9759C_PARA_AD;

static int card;             /* its address is the card's handle */
static int16_t *codes;       /* the file's codes */
static size_t count, next;   /* how many there are, and the next one to deliver */
static PCIE9759C_PARA_AD para;

void *PCIE9759C_CreateDevice(int32_t DeviceLgcID)
{
    const char *path = getenv("PCIE9759C_SAMPLES");
    FILE *file;
    long code;
    size_t size = 0;

    if (DeviceLgcID != 0 || path == NULL || (file = fopen(path, "r")) == NULL)
        return (void *)-1;
    free(codes);
    codes = NULL;
    count = next = 0;
    while (fscanf(file, "%ld", &code) == 1)
    {
        if (count == size)
            codes = realloc(codes, (size = size ? 2 * size : 256) * sizeof *codes);
        codes[count++] = (int16_t)code;
    }
    fclose(file);
    return count > 0 ? (void *)&card : (void *)-1;
}

BOOL PCIE9759C_InitDeviceAD(void *hDevice, PCIE9759C_PARA_AD *pADPara)
{
    para = *pADPara;
    return 1;
}

BOOL PCIE9759C_StartDeviceAD(void *hDevice)
{
    return 1;
}

BOOL PCIE9759C_ReadDeviceAD(void *hDevice, uint16_t *ADBuffer, uint32_t nSizePoints,
                            uint32_t *pRetPoints, uint32_t *pAvailSampsPoints, double fTimeout)
{
    uint32_t i, channels = 0;

    for (i = 0; i < PCIE9759C_AD_MAX_CHANNELS; i++)
        if (para.bChannelArray[i])
            channels++;
    if (channels > 0 && para.Frequency > 0)
    {
        /* Frequency is in scans a second, a scan being one sample of each enabled channel. */
        double seconds = (double)nSizePoints / channels / para.Frequency;
        struct timespec wait = { (time_t)seconds, (long)((seconds - (time_t)seconds) * 1e9) };
        nanosleep(&wait, NULL);
    }
    for (i = 0; i < nSizePoints; i++)
    {
        ADBuffer[i] = (uint16_t)codes[next];
        next = (next + 1) % count;
    }
    *pRetPoints = nSizePoints;
    return 1;
}

BOOL PCIE9759C_StopDeviceAD(void *hDevice)
{
    return 1;
}

BOOL PCIE9759C_ReleaseDeviceAD(void *hDevice)
{
    return 1;
}

BOOL PCIE9759C_ReleaseDevice(void *hDevice)
{
    return 1;
}
