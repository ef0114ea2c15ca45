/*
 * Holds one coordinate-correction sample as fixed-point integers and exposes each value as text.
 * Xi and Yi are stored in hundredths and shown with one decimal, while Xs, Ys, Xr, Yr, Xe and Ye
 * are stored in thousandths and shown with three. The XsS and YsS setters check input against Xi
 * or Yi and report through the SampleValueError and SampleValueChanged events, whereas the other
 * text setters just store parsed values. The static SuppressValueChanged flag silences both events
 * for every instance at once.
 */
using LmCore.Utility;
using System;

namespace ZenlaLix.WPF.Dialogs
{
    /// <summary>
    /// Payload of SampleValueError. val holds the ideal coordinate in thousandths (Xi*10 or Yi*10),
    /// and handlers must cast from EventArgs to read it.
    /// </summary>
    public class SampleError : System.EventArgs
    {
        public int val;
        public SampleError(int val)
        {
            this.val = val;
        }
    }

    public class CoordinateCorrectionSample
    {
        public int No { get; set; }
        public int Xi { get; set; }
        public int Yi { get; set; }
        public int Xs { get; set; }
        public int Ys { get; set; }
        public int Xr { get; set; }
        public int Yr { get; set; }
        public int Xe { get; set; }
        public int Ye { get; set; }
        /// <summary>
        /// Xok and Yok become true only when XsS or YsS accepts a value, and until then those
        /// getters return an empty string. Rok gates the text of Xr, Yr, Xe and Ye the same way.
        /// </summary>
        public bool Xok;
        public bool Yok;
        public bool Rok;
        public event EventHandler SampleValueChanged;
        public event EventHandler SampleValueError;
        /// <summary>
        /// Because this flag is static, setting it mutes both events on all samples, not just one.
        /// </summary>
        public static bool SuppressValueChanged = false;

        public bool XeOK { get; set; }
        public bool YeOK { get; set; }
        public bool XeNG { get; set; }
        public bool YeNG { get; set; }
        
        /// <summary>
        /// Turns hundredths into a one-decimal string; Math.Round drops the second digit, so 1234
        /// shows as "12.3" and -50 as "-0.5".
        /// </summary>
        string CCconvert(int v)
        {
            double ceil = System.Math.Round(((double)v) / 100.0, 1);

            return string.Format("{0:F1}", ceil);
        }

        public string XiS
        {
            get { return CCconvert(Xi); }
            // Parses the text with the current culture and stores it as hundredths, so "12.34"
            // becomes 1234. Unparsable text leaves Xi unchanged and raises no event.
            set
            {
                float val;
                if(float.TryParse(value,out val))
                {
                    Xi = (int)System.Math.Round(((double)val * 100.0), 0);
                }
            }
        }

        public string YiS
        {
            get { return CCconvert(Yi); }
            set
            {
                float val;
                if (float.TryParse(value, out val))
                {
                    Yi = (int)System.Math.Round(((double)val * 100.0), 0);
                }
            }
        }

        /// <summary>
        /// Turns thousandths into a three-decimal string, e.g. 12345 becomes "12.345".
        /// </summary>
        string CCIconvert(int v)
        {
            double ceil = System.Math.Round(((double)v) / 1000.0, 3);

            return string.Format("{0:F3}", ceil);
        }

        public string XsS
        {
            get
            {
                if (!Xok)
                    return "";
                return CCIconvert(Xs);
            }
            // A value is accepted only within 16000 thousandths of Xi*10. With Xi 1250, input
            // "20.5" gives 20500, which differs by 8000, so Xs becomes 20500 and Xok becomes true.
            // Input "30" gives 30000, which differs by 17500, so SampleValueError fires with 12500
            // and Xs keeps its old value.
            set
            {
                float val;
                if (float.TryParse(value, out val))
                {
                    // Casting a double outside the int range has no defined result. The remap
                    // keeps Int32.MinValue from reaching Math.Abs unchanged, because Math.Abs
                    // throws for it.
                    int res = (int)System.Math.Round((double)val * 1000.0, 0);
                    //specify maximum value on out of scale
                    if (res == System.Int32.MinValue)
                        res = -System.Int32.MaxValue;
                    if (System.Math.Abs(res - Xi * 10) <= 16000)
                    {
                        Xs = (int)System.Math.Round((double)val * 1000.0, 0);
                        Xok = true;
                    }
                    else
                    {
                        if(SampleValueError != null && !SuppressValueChanged)
                            SampleValueError(this, new SampleError(Xi*10));
                    }
                }
                else
                {
                    if (SampleValueError != null && !SuppressValueChanged)
                        SampleValueError(this, new SampleError(Xi * 10));
                }
                // SampleValueChanged fires after every set, whether the value was accepted, out of
                // range or unparsable, and it passes null event args.
                if (SampleValueChanged != null && !SuppressValueChanged)
                    SampleValueChanged(this, null);
                
            }
        }

        public string YsS
        {
            get
            {
                if (!Yok)
                    return "";
                return CCIconvert(Ys);
            }
            // Same rule as XsS, checked against Yi*10 and setting Ys and Yok.
            set
            {
                float val;
                if (float.TryParse(value, out val))
                {
                    int res = (int)System.Math.Round((double)val * 1000.0, 0);
                    if (res == System.Int32.MinValue)
                        res = -System.Int32.MaxValue;
                    if (System.Math.Abs(res - Yi * 10) <= 16000)
                    {
                        Ys = (int)System.Math.Round((double)val * 1000.0, 0);
                        Yok = true;
                    }
                    else
                    {
                        if (SampleValueError != null && !SuppressValueChanged)
                            SampleValueError(this, new SampleError(Yi * 10));
                    }
                }
                else
                {
                    if (SampleValueError != null && !SuppressValueChanged)
                        SampleValueError(this, new SampleError(Yi * 10));
                }
                if (SampleValueChanged != null && !SuppressValueChanged)
                    SampleValueChanged(this, null);
            }
        }

        public string XrS
        {
            get
            {
                if (!Rok)
                    return "";
                return CCIconvert(Xr);
            }
            // Stores the parsed text as thousandths with no range check and no events, and
            // unparsable text is ignored. YrS, XeS and YeS behave the same way.
            set
            {
                float val;
                if (float.TryParse(value, out val))
                {
                    Xr = (int)System.Math.Round((double)val * 1000.0, 0);
                }
            }
        }

        public string YrS
        {
            get
            {
                if (!Rok)
                    return "";
                return CCIconvert(Yr);
            }
            set
            {
                float val;
                if (float.TryParse(value, out val))
                {
                    Yr = (int)System.Math.Round((double)val * 1000.0, 0);
                }
            }
        }

        public string XeS
        {
            get
            {
                if (!Rok)
                    return "";
                return CCIconvert(Xe);
            }
            set
            {
                float val;
                if (float.TryParse(value, out val))
                {
                    Xe = (int)System.Math.Round((double)val * 1000.0, 0);
                }
            }
        }

        public string YeS
        {
            get
            {
                if (!Rok)
                    return "";
                return CCIconvert(Ye);
            }
            set
            {
                float val;
                if (float.TryParse(value, out val))
                {
                    Ye = (int)System.Math.Round((double)val * 1000.0, 0);
                }
            }
        }

        /// <summary>
        /// xi and yi are taken as hundredths. Every other value starts at zero with all flags
        /// false, so the remaining text getters return empty strings until they are set.
        /// </summary>
        public CoordinateCorrectionSample(int no, int xi, int yi)
        {
            No = no;
            Xi = xi;
            Yi = yi;
            Xs = 0;
            Ys = 0;
            Xr = 0;
            Yr = 0;
            Xe = 0;
            Ye = 0;
            Xok = false;
            Yok = false;
            Rok = false;
        }
    }
}
