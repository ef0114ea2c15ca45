/*
 * Converts the NLM [Network] section into the Ethernet settings of targets.Env, writing the IP
 * address, subnet mask, default gateway and command port in place on that object. Each address is
 * parsed with IPAddress.TryParse. An unparsable value is logged as InvalidValue together with a
 * reference default, and the property keeps its prior value. An empty string skips an address
 * without a log entry. The port is rejected only when PortValidator reports it blocked, and the
 * Enabled key is only reported as not converted.
 */
namespace LmCore.Conversion.Nlm.Internals.SectionConverters {
    using System;
    using System.Net;
    using LmData.Properties;
    using LmCore.MarkingData;
    using Utility;

    /// <summary>
    /// NLMファイルの[Network]セクションを変換するクラスです。
    /// </summary>
    internal class NlmNetworkSectionConverter
        : NlmSectionConverter {

        /// <summary>
        /// 初期化フェーズの優先度を取得します。
        /// </summary>
        internal override int? InitializationPriority {
            get { return null; }
        }

        /// <summary>
        /// 変換フェーズの優先度を取得します。
        /// </summary>
        /// <value>変換フェーズの優先度</value>
        internal override int? ConversionPriority {
            get { return 1; }
        }

        /// <summary>
        /// 初期化します。
        /// </summary>
        /// <param name="context"><see cref="FileConversionContext"/> オブジェクトを指定します。</param>
        /// <param name="targets">変換先の <see cref="SectionConverterTargets"/> オブジェクトを指定します。</param>
        protected override void OnInitialize(FileConversionContext context, SectionConverterTargets targets) {
            throw new InvalidOperationException("呼び出し不可");
        }

        /// <summary>
        /// [Network]セクションから変換します。
        /// </summary>
        /// <param name="context"><see cref="FileConversionContext"/> オブジェクトを指定します。</param>
        /// <param name="targets">変換先の <see cref="SectionConverterTargets"/> オブジェクトを指定します。</param>
        protected override void OnConvert(FileConversionContext context, SectionConverterTargets targets) {
            // eth refers to the object inside targets.Env, so the assignments below change the
            // conversion result directly.
            var eth = targets.Env.Ethernet;

            string sectionName = "Network";

            int useFlg;
            // Only the success of the read matters; the value in useFlg is never used.
            if (context.InputData.TryGetInt32(sectionName, "Enabled", out useFlg)) {
                context.Logger2.LogNotConversionTarget(new string[] {
                    Properties.Resources.NLM_EnvironmentSettings,
                    Properties.Resources.NLM_Communication_IOSettings,
                    string.Format("{0}/{1}", Properties.Resources.NLM_Rs232c, Properties.Resources.NLM_Ethernet),
                });
            }

            // IP 
            string ipAddress = context.InputData.GetString(sectionName, "Addr", Constants.Default.IpAddressInit);
            // A key absent from the input yields Constants.Default.IpAddressInit, but an explicit
            // empty value skips both assignment and logging.
            if (!string.IsNullOrEmpty(ipAddress)) {
                IPAddress address;
                if (IPAddress.TryParse(ipAddress, out address)) {
                    eth.IP = address;
                } else {
                    var subSectionNames = new string[] {
                        Properties.Resources.NLM_EnvironmentSettings,
                        Properties.Resources.NLM_Communication_IOSettings,
                        Properties.Resources.NLM_Ethernet,
                        Properties.Resources.NLM_IpAddress,
                    };

                    var items = new string[] {
                        PropertyNameHelper.ToDisplayName(eth.GetType()),
                        PropertyNameHelper.GetDisplayName(() => eth.IP),
                    };

                    // The rejected text and Constants.Default.IpAddressInit are passed to the log,
                    // and eth.IP is left as it was.
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue, subSectionNames, items, ipAddress, Constants.Default.IpAddressInit));
                }
            }

            // マスク
            string subnetMask = context.InputData.GetString(sectionName, "Mask", "255.255.255.0");
            if (!string.IsNullOrEmpty(subnetMask)) {
                IPAddress addressMask;
                if (IPAddress.TryParse(subnetMask, out addressMask)) {
                    eth.SubnetMask = addressMask;
                } else {
                    var subSectionNames = new string[] {
                        Properties.Resources.NLM_EnvironmentSettings,
                        Properties.Resources.NLM_Communication_IOSettings,
                        Properties.Resources.NLM_Ethernet,
                        Properties.Resources.NLM_SubnetMask,
                    };

                    var items = new string[] {
                        PropertyNameHelper.ToDisplayName(eth.GetType()),
                        PropertyNameHelper.GetDisplayName(() => eth.SubnetMask),
                    };

                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue, subSectionNames, items, subnetMask, "255.255.255.0"));
                }
            }

            // ゲートウェイ
            string gateway = context.InputData.GetString(sectionName, "Gateway", string.Empty);
            // An absent key gives an empty string, so the gateway is left unset unless the input
            // names one.
            if (!string.IsNullOrEmpty(gateway)) {
                IPAddress gatewayAddress;
                if (IPAddress.TryParse(gateway, out gatewayAddress)) {
                    eth.DefaultGateway = gatewayAddress;
                } else {
                    var subSectionNames = new string[] {
                        Properties.Resources.NLM_EnvironmentSettings,
                        Properties.Resources.NLM_Communication_IOSettings,
                        Properties.Resources.NLM_Ethernet,
                        Properties.Resources.NLM_DefaultGateway,
                    };

                    var items = new string[] {
                        PropertyNameHelper.ToDisplayName(eth.GetType()),
                        PropertyNameHelper.GetDisplayName(() => eth.DefaultGateway),
                    };

                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue, subSectionNames, items, gateway, "192.168.1.1"));
                }
            }

            // ポート番号
            int inputValue = context.InputData.GetInt32(sectionName, "Port", 9094);
            // An absent key gives 9094. Only the blocked-port test gates the value; any other
            // integer is assigned as read.
            if (!PortValidator.IsBlockedPort(inputValue)) {
                eth.CmdPort = inputValue;
            } else {
                var subSectionNames = new string[] {
                    Properties.Resources.NLM_EnvironmentSettings,
                    Properties.Resources.NLM_Communication_IOSettings,
                    Properties.Resources.NLM_Ethernet,
                    Properties.Resources.NLM_Port,
                };

                var items = new string[] {
                    PropertyNameHelper.ToDisplayName(eth.GetType()),
                    PropertyNameHelper.GetDisplayName(() => eth.CmdPort),
                };

                // A blocked port leaves CmdPort unchanged and logs the input with 9094 as the
                // reference.
                context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue, subSectionNames, items, inputValue, 9094));
            }
        }
    }
}
