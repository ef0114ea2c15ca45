/*
 * Converts the "Network" section of a ZLM input into the environment's Ethernet settings: IP
 * address, subnet mask, default gateway and command port. OnConvert makes a detached
 * EthernetSetting and lets OnConvertEthernetSetting fill it. It copies the four values into
 * targets.Env only when that returns true; otherwise it replaces the Ethernet logs with one
 * InvalidFormat entry. A bad address or a blocked port is logged as InvalidValue and leaves that
 * field at the scratch object's initial value. Only a non-integer Enabled or Port entry fails the
 * whole section. OnInitialize throws InvalidOperationException if it is called.
 */
using LmCore.Conversion.Properties;
using LmCore.MarkingData;
using LmCore.Utility;
using System;
using System.Net;

namespace LmCore.Conversion.Zlm.Internals.SectionConverters
{
    internal class ZlmNetworkSectionConverter : ZlmSectionConverter
    {
        internal override int? InitializationPriority => null;

        internal override int? ConversionPriority => 1;

        protected override void OnInitialize(FileConversionContext context, SectionConverterTargets targets)
        {
            throw new InvalidOperationException("呼び出し不可");
        }

        protected override void OnConvert(FileConversionContext context, SectionConverterTargets targets)
        {
            // The cast picks the MarkingDataBase constructor overload for the null argument.
            // Values are gathered on this scratch object so that a failed section changes nothing
            // in targets.Env.
            var ethernet = new EthernetSetting((MarkingDataBase)null);
            if (OnConvertEthernetSetting(context, ethernet))
            {
                // Only these four properties are copied; any other state of env.Ethernet keeps its
                // previous value.
                var env = targets.Env;
                env.Ethernet.IP = ethernet.IP;
                env.Ethernet.SubnetMask = ethernet.SubnetMask;
                env.Ethernet.DefaultGateway = ethernet.DefaultGateway;
                env.Ethernet.CmdPort = ethernet.CmdPort;
            }
            else
            {
                // Drops the per-field logs already filed under the Ethernet name, so the
                // section-level InvalidFormat entry below is the only record for this section.
                context.Logger2.RemoveLogs(Resources.ZLM_Ethernet);
                // The old name is the path to the setting in the source format; the new name is
                // the display name of the EthernetSetting type.
                string[] oldNames =
                {
                    Resources.ZLM_EnvironmentSettings,
                    Resources.ZLM_Communication_IOSettings,
                    Resources.ZLM_Ethernet,
                };
                string[] newNames =
                {
                    PropertyNameHelper.ToDisplayName(ethernet.GetType()),
                };
                context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, oldNames, newNames));
            }
        }

        private bool OnConvertEthernetSetting(FileConversionContext context, EthernetSetting ethernet)
        {
            const string section = "Network";

            // Enabled is parsed only as a format check and is never applied. A non-integer value
            // fails the section. An integer value is reported as not a conversion target under the
            // RS-232C/Ethernet label.
            if (context.InputData.HasEntry(section, "Enabled"))
            {
                int value;
                if (!context.InputData.TryParse(section, "Enabled", out value))
                    return false;
                context.Logger2.LogNotConversionTarget(
                    Resources.ZLM_EnvironmentSettings,
                    Resources.ZLM_Communication_IOSettings,
                    $"{Resources.ZLM_Rs232c}/{Resources.ZLM_Ethernet}");
            }

            if (context.InputData.HasEntry(section, "Addr"))
            {
                string value = context.InputData.GetString(section, "Addr", LmData.Properties.Constants.Default.IpAddressInit);
                if (!string.IsNullOrEmpty(value))
                {
                    IPAddress address;
                    if (IPAddress.TryParse(value, out address))
                    {
                        ethernet.IP = address;
                    }
                    else
                    {
                        string[] oldNames =
                        {
                            Resources.ZLM_EnvironmentSettings,
                            Resources.ZLM_Communication_IOSettings,
                            Resources.ZLM_Ethernet,
                            Resources.ZLM_IpAddress,
                        };
                        string[] newNames =
                        {
                            PropertyNameHelper.ToDisplayName(ethernet.GetType()),
                            PropertyNameHelper.GetDisplayName(() => ethernet.IP),
                        };
                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue, oldNames, newNames, value, LmData.Properties.Constants.Default.IpAddressInit));
                    }
                }
            }

            if (context.InputData.HasEntry(section, "Mask"))
            {
                string value = context.InputData.GetString(section, "Mask", "255.255.255.0");
                if (!string.IsNullOrEmpty(value))
                {
                    IPAddress address;
                    if (IPAddress.TryParse(value, out address))
                    {
                        ethernet.SubnetMask = address;
                    }
                    else
                    {
                        string[] oldNames =
                        {
                            Resources.ZLM_EnvironmentSettings,
                            Resources.ZLM_Communication_IOSettings,
                            Resources.ZLM_Ethernet,
                            Resources.ZLM_SubnetMask,
                        };
                        string[] newNames =
                        {
                            PropertyNameHelper.ToDisplayName(ethernet.GetType()),
                            PropertyNameHelper.GetDisplayName(() => ethernet.SubnetMask),
                        };
                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue, oldNames, newNames, value, "255.255.255.0"));
                    }
                }
            }

            if (context.InputData.HasEntry(section, "Gateway"))
            {
                string value = context.InputData.GetString(section, "Gateway", string.Empty);
                if (!string.IsNullOrEmpty(value))
                {
                    IPAddress address;
                    if (IPAddress.TryParse(value, out address))
                    {
                        ethernet.DefaultGateway = address;
                    }
                    else
                    {
                        string[] oldNames =
                        {
                            Resources.ZLM_EnvironmentSettings,
                            Resources.ZLM_Communication_IOSettings,
                            Resources.ZLM_Ethernet,
                            Resources.ZLM_DefaultGateway,
                        };
                        string[] newNames =
                        {
                            PropertyNameHelper.ToDisplayName(ethernet.GetType()),
                            PropertyNameHelper.GetDisplayName(() => ethernet.DefaultGateway),
                        };
                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue, oldNames, newNames, value, "0.0.0.0"));
                    }
                }
            }

            // A non-integer Port returns false, so OnConvert discards every field read so far. A
            // port that parses but that PortValidator reports as blocked is logged with 9094 as
            // the replacement, and CmdPort keeps its initial value.
            if (context.InputData.HasEntry(section, "Port"))
            {
                int value;
                if (context.InputData.TryParse(section, "Port", out value))
                {
                    if (!PortValidator.IsBlockedPort(value))
                    {
                        ethernet.CmdPort = value;
                    }
                    else
                    {
                        string[] oldNames =
                        {
                            Resources.ZLM_EnvironmentSettings,
                            Resources.ZLM_Communication_IOSettings,
                            Resources.ZLM_Ethernet,
                            Resources.ZLM_Port,
                        };
                        string[] newNames =
                        {
                            PropertyNameHelper.ToDisplayName(ethernet.GetType()),
                            PropertyNameHelper.GetDisplayName(() => ethernet.CmdPort),
                        };
                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue, oldNames, newNames, value, 9094));
                    }
                }
                else
                    return false;
            }

            // Reaching this point means no entry failed to parse. Invalid individual values have
            // been logged but still count as success.
            return true;
        }
    }
}
