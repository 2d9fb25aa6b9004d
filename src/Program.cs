/*
 * Console test that opens device 0, asks for one input range, and enables all four AD channels
 * single-ended at that range under soft trigger. It then reads blocks of samples until a key is
 * pressed. After each read it prints the first 64 samples in millivolts, labelled by channel with
 * one scan per line. The AD side is stopped and released, then the device handle, in that order,
 * on every path after a successful init.
 */
using System;
using System.Runtime.InteropServices;

namespace Sys
{
    class Program
    {
        /// <summary>
        /// Waits for one keystroke without echo. Used to hold an error message on screen before
        /// exiting.
        /// </summary>
        [DllImport("msvcrt.dll")]
        public static extern int _getch();
        /// <summary>
        /// Returns nonzero when a keystroke is waiting, without removing it.
        /// </summary>
        [DllImport("msvcrt.dll")]
        public static extern int _kbhit();


        static void Main(string[] args)
        {
            int InputRangeIndex; 
            // Must hold at least ulReadADCounts samples, since that count is passed as the read
            // size.
            UInt16[] ADBuffer = new UInt16[PCIE9759C.FIFO_IDT7207_LENGTH];
            IntPtr hDevice;
            int DeviceLgcID;
            PCIE9759C.PCIE9759C_PARA_AD ADPara = new PCIE9759C.PCIE9759C_PARA_AD();
            UInt32 ulReadADCounts = 0;
            UInt32 ulRetADCounts = 0;
            UInt32 ulAvailADCounts = 0;
            int j = 0;
            int k = 0;
            int data;
            float result = 0f;
            bool bStop = false;

            DeviceLgcID = 0; 
		    hDevice = PCIE9759C.PCIE9759C_CreateDevice(DeviceLgcID);
            // Nothing is open yet besides the failed handle, so it returns without any release
            // call.
            if(hDevice == (IntPtr)( -1 ))//创建设备对象
            {
                System.Console.WriteLine( "PCIE9759C_CreateDevice error" );
                _getch();
                return;
            }

            InputRangeIndex = SelectInputRange();

            //初始化AD
            ADPara.bChannelArray = new System.Int32[PCIE9759C.PCIE9759C_AD_MAX_CHANNELS];
            // All three arrays need four elements to fill the ByValArray slots. All four channels
            // are enabled with the same range and single-ended ground.
            ADPara.RefGround = new System.Int32[PCIE9759C.PCIE9759C_AD_MAX_CHANNELS];
            ADPara.InputRange = new System.Int32[PCIE9759C.PCIE9759C_AD_MAX_CHANNELS];
            ADPara.bChannelArray[0] = 1;
            ADPara.bChannelArray[1] = 1;
            ADPara.bChannelArray[2] = 1;
            ADPara.bChannelArray[3] = 1;
            ADPara.InputRange[0] = InputRangeIndex;
            ADPara.InputRange[1] = InputRangeIndex;
            ADPara.InputRange[2] = InputRangeIndex;
            ADPara.InputRange[3] = InputRangeIndex;
            ADPara.RefGround[0] = PCIE9759C.PCIE9759C_REFGND_RSE;
            ADPara.RefGround[1] = PCIE9759C.PCIE9759C_REFGND_RSE;
            ADPara.RefGround[2] = PCIE9759C.PCIE9759C_REFGND_RSE;
            ADPara.RefGround[3] = PCIE9759C.PCIE9759C_REFGND_RSE;
            ADPara.Frequency = 100000;
            ADPara.TriggerMode = PCIE9759C.PCIE9759C_TRIGMODE_SOFT;
            ADPara.TriggerSource = PCIE9759C.PCIE9759C_TRIGSRC_ATR;
            ADPara.TriggerType = PCIE9759C.PCIE9759C_TRIGTYPE_EDGE;
            ADPara.TriggerDir = PCIE9759C.PCIE9759C_TRIGDIR_NEGATIVE;
            ADPara.TrigLevelVolt = 0;
            ADPara.TrigWindow = 40;
            ADPara.RefClkSrc = PCIE9759C.PCIE9759C_REFCLKSRC_IN;
            ADPara.CnvClkSrc = PCIE9759C.PCIE9759C_CNVCLKSRC_IN;
            // bClockOutput is never set and keeps the zero it had from new.
            ADPara.bMasterEn = 0;
            ADPara.SyncTrigSrc = PCIE9759C.PCIE9759C_SYNCTRIGSRC_TRIGGER0;

            // Only the device handle is released on failure; StopDeviceAD and ReleaseDeviceAD are
            // not called here.
            if (PCIE9759C.PCIE9759C_InitDeviceAD(hDevice, ref ADPara) == false)
            {
                System.Console.WriteLine("PCIE9759C_InitDeviceProAD... ");
                _getch();
                PCIE9759C.PCIE9759C_ReleaseDevice(hDevice);
                return;
            }

            // n counts enabled channels (4 here). It drives both the read size and the line breaks
            // below.
            uint n = 0;
            for (j = 0; j < PCIE9759C.PCIE9759C_AD_MAX_CHANNELS; j++)
                if (ADPara.bChannelArray[j] == 1)
                    n++;

            // Rounds the read size down to a whole number of scans: with n = 4, 32768 % 4 = 0
            // gives 32768; with n = 3 it would give 32766.
            ulReadADCounts = PCIE9759C.FIFO_IDT7207_LENGTH - (PCIE9759C.FIFO_IDT7207_LENGTH % n);

            //启动AD转换
            if (PCIE9759C.PCIE9759C_StartDeviceAD(hDevice) == false)
	        {
                System.Console.WriteLine("StartDeviceAD Error... ");
                _getch();
                // Setting bStop skips the read loop but still falls through to the stop and
                // release calls.
                bStop = true;
	        }

            // Stops when a key is waiting, or when a failed start or the inner loop has set bStop.
            // The key is not consumed.
            while (!bStop && _kbhit() == 0)
            {
                // The bool result is ignored; only ulRetADCounts decides whether anything is
                // printed.
                PCIE9759C.PCIE9759C_ReadDeviceAD(hDevice, ADBuffer, ulReadADCounts, ref ulRetADCounts, ref ulAvailADCounts, 1);
                if(ulRetADCounts > 0)
                {
                    // Channel index at which the search for the next enabled channel resumes,
                    // reset to 0 after each full scan.
                    byte ch_n_index = 0;
                    System.Console.WriteLine(" "); 
                    // Only the first 64 samples of each block are shown; the next read overwrites
                    // the rest.
                    for (k = 0; k < 64 && !bStop; k++)
                    {
                        // Labels sample k with the first enabled channel at or after ch_n_index.
                        // The break below stops the search after one match.
                        for (j = ch_n_index; j < PCIE9759C.PCIE9759C_AD_MAX_CHANNELS; j++)
                        {
                            if (ADPara.bChannelArray[j] == 1)
                            {
                                ch_n_index = (byte)(j + 1);
                                // Checked per sample so a key stops printing mid-block. The outer
                                // for then ends on bStop, and so does the while.
                                if(_kbhit() == 1)
                                {
                                    bStop = true;
                                    break;
                                }
                                // Flipping the top bit maps raw 0x8000 to 0, 0x0000 to 32768 and
                                // 0x7FFF to 65535.
                                data = ADBuffer[k] ^ 0x8000;

                                // Each factor is the span divided by 65536, e.g. 20000 / 65536 =
                                // 0.30517578125. Data 0 gives -10000 mV, 32768 gives 0, and 65535
                                // gives about 9999.69.
                                switch (InputRangeIndex)
                                {
                                    case PCIE9759C.PCIE9759C_INPUT_N10000_P10000mV:
                                        result = (float)(data * 0.305175781250 - 10000);
                                        break;
                                    case PCIE9759C.PCIE9759C_INPUT_N5000_P5000mV:
                                        result = (float)(data * 0.152587890625 - 5000);
                                        break;
                                    case PCIE9759C.PCIE9759C_INPUT_N2500_P2500mV:
                                        result = (float)(data * 0.0762939453125 - 2500);
                                        break;
                                    case PCIE9759C.PCIE9759C_INPUT_N1250_P1250mV:
                                        result = (float)(data * 0.03814697265625 - 1250);
                                        break;
                                }

                                System.Console.Write("CH{0}={1}    ", j, result);
                                // A scan ends after every n samples: with n = 4 at k = 3, 7, 11
                                // and so on, the channel search restarts at 0 on a new line.
                                if (((k + 1) % n) == 0)
                                {
                                    ch_n_index = 0;
                                    System.Console.WriteLine(" ");
                                }
                                break;
                            }
                        }
                    }
                }
            }

            // Reached after a keypress, a key during printing, or a failed start.
            PCIE9759C.PCIE9759C_StopDeviceAD(hDevice);
            PCIE9759C.PCIE9759C_ReleaseDeviceAD(hDevice);

        PCIE9759C.PCIE9759C_ReleaseDevice(hDevice);
    }

        /// <summary>
        /// Repeats the menu until 0 to 3 is entered. Non-numeric text becomes -1 and loops again. A
        /// null line (end of input) becomes 0, so redirected input cannot loop forever.
        /// </summary>
        private static int SelectInputRange()
        {
            int InputRange;
            do
            { 
                System.Console.WriteLine( "0. -10V    ～ +10V");
                System.Console.WriteLine( "1. -5V     ～ +5V");
                System.Console.WriteLine( "2. -2.5V   ～ +2.5V");
                System.Console.WriteLine( "3. -1.25V  ～ +1.25V");
                System.Console.WriteLine( "Please Select Input Range[0-3]:");
                string line = System.Console.ReadLine();
                if (!int.TryParse(line, out InputRange))
                    InputRange = (line == null) ? 0 : -1;
            }while (InputRange < 0 || InputRange > 3);
            return InputRange;
        }
    }
}
