using System;
using System.Collections.Generic;
using System.Text;

namespace VeltaLor
{
    public partial class Commands
    {
        /// <summary>
        /// The FTDI device ID of a marker on USB.
        /// </summary>
        const uint USB_DEVICE_ID = 0x4DA4205;

        #region USB

        /// <summary>
        /// Opens each marker on USB in turn, reads its name, info, status and user name, and closes
        /// it again. A unit that does not answer is listed with valid false.
        /// </summary>
        public USB_DEVICE[] ListUsbDevices()
        {
            List<USB_DEVICE> list = new List<USB_DEVICE>();
            foreach (uint loc in ListFtd2xxId())
            {
                USB_DEVICE dev = new USB_DEVICE { lmpdname = "", markerName = "", status = new int[32] };
                if (OpenFtd2xx(loc))
                {
                    try
                    {
                        byte[] name = new byte[256];
                        DeviceInfo info;
                        int supported = 0, dcnt = 0;
                        dev.valid = LmpdName(out dev.lmpdname);
                        dev.valid &= LmpdInfoEx(out info);
                        dev.valid &= LmpdStatus(dev.status) >= 0;
                        dev.valid &= LmpdUsername(out supported, out dcnt, name);
                        dev.main_version = info.main_version;
                        dev.link_status = info.link_status;
                        dev.ex_supported = info.ex_supported;
                        dev.cxlink = info.cxlink;
                        dev.markerName = (dev.valid && supported != 0) ? Encoding.Unicode.GetString(name, 0, dcnt) : "";
                    }
                    catch
                    {
                        dev.valid = false;
                    }
                    finally
                    {
                        Close();
                    }
                }
                list.Add(dev);
            }
            return list.ToArray();
        }

        /// <summary>
        /// Opens the marker on USB whose name (LmpdName) is name, and leaves it open.
        /// </summary>
        public bool OpenUsbByName(string name)
        {
            foreach (uint loc in ListFtd2xxId())
            {
                if (!OpenFtd2xx(loc)) continue;
                try
                {
                    if (LmpdName(out string lmpd_name) && lmpd_name == name) return true;
                }
                catch
                {
                }
                Close();
            }
            return false;
        }

        /// <summary>
        /// Opens the marker on USB only when exactly one is attached and it has the marker's ID.
        /// </summary>
        public bool OpenUsbStrict()
        {
            uint[] ids = ListFtd2xxId();
            if (ids.Length != 1 || !OpenFtd2xx(ids[0])) return false;
            if (CheckFtd2xxDeviceID(USB_DEVICE_ID)) return true;
            Close();
            return false;
        }

        #endregion

        #region Scripts

        /// <summary>
        /// Script run at processing start: waits for the timing input (when ena is 1, up to tmo),
        /// sends the client command and data to the PV200 and waits for its coordinate answer.
        /// </summary>
        public string ScriptCreatePv200CoordCorrection(int timing_wait_ena, int timing_wait_tmo, int client_cmmd, int client_data, int client_tmo, int pv200_breed_number)
        {
            StringBuilder sb = new StringBuilder();
            TimingWait(sb, timing_wait_ena, timing_wait_tmo);
            sb.AppendFormat("CLIENT PV200 BREED {0}\r\n", pv200_breed_number);
            sb.AppendFormat("CLIENT PV200 COORD {0} {1} {2}\r\n", client_cmmd, client_data, client_tmo);
            return sb.ToString();
        }

        /// <summary>
        /// Script run at processing end: has the PV200 check the marked code against the model.
        /// </summary>
        public string ScriptCreatePv200BarcodeCheckObject(int timing_wait_ena, int timing_wait_tmo, int client_cmmd, int client_data, int client_tmo, int pv200_breed_number, int pv200_check_number, int pv200_check_object)
        {
            StringBuilder sb = new StringBuilder();
            TimingWait(sb, timing_wait_ena, timing_wait_tmo);
            sb.AppendFormat("CLIENT PV200 BREED {0}\r\n", pv200_breed_number);
            sb.AppendFormat("CLIENT PV200 CHECK {0} {1} {2} {3} {4}\r\n", client_cmmd, client_data, client_tmo, pv200_check_number, pv200_check_object);
            return sb.ToString();
        }

        public string ScriptCreateDataManBarcodeCheckObject(int timing_wait_ena, int timing_wait_tmo, int client_tmo, int check_object)
        {
            StringBuilder sb = new StringBuilder();
            TimingWait(sb, timing_wait_ena, timing_wait_tmo);
            sb.AppendFormat("CLIENT DATAMAN CHECK {0} {1}\r\n", client_tmo, check_object);
            return sb.ToString();
        }

        public string ScriptCreateAbrBarcodeCheckObject(int timing_wait_ena, int timing_wait_tmo, int client_tmo, int check_object)
        {
            StringBuilder sb = new StringBuilder();
            TimingWait(sb, timing_wait_ena, timing_wait_tmo);
            sb.AppendFormat("CLIENT ABR CHECK {0} {1}\r\n", client_tmo, check_object);
            return sb.ToString();
        }

        private static void TimingWait(StringBuilder sb, int ena, int tmo)
        {
            if (ena != 0) sb.AppendFormat("TIMING WAIT {0}\r\n", tmo);
        }

        #endregion
    }
}
