/*
 * Looks up the shared editing-context provider from the service locator and reads integer machine
 * parameters from it. GetMachineParameter returns 0 in three cases: no provider is registered, the
 * current machine model name is null or empty, or the key yields null.
 */
using System;
using LmCore.MarkingData;

namespace LmCore.Utility
{
    /// <summary>
    /// 属性操作用のヘルパー
    /// </summary>
    public static class AttributeHelper
    {
        /// <summary>
        /// コンテキストプロバイダを検索して返す
        /// </summary>
        /// <returns>サービスが登録されていない場合はnull</returns>
        public static ISharedEditingContextProvider FindEditingContextProvider()
        {
            var instance = ServiceLocator.Instance;
            // Checking IsRegistered first lets callers get null instead of whatever GetService
            // does for an unregistered type.
            if (!instance.IsRegistered<ISharedEditingContextProvider>()) return null;
            return instance.GetService<ISharedEditingContextProvider>();
        }

        /// <summary>
        /// 機械パラメータの値を取得する
        /// </summary>
        /// <param name="key">キー文字列</param>
        /// <returns>機械パラメータの値</returns>
        public static int GetMachineParameter(string key)
        {
            var provider = FindEditingContextProvider();

            if (provider != null)
            {
                var modelName = provider.GetCurrentMachineModelName();
                if (!string.IsNullOrEmpty(modelName))
                {
                    var mp = provider.GetCurrentMachineParameters();

                    var value = mp[key];
                    if (value != null)
                    {
                        return Convert.ToInt32(value);
                    }
                }
            }

            return 0;
        }
    }
}
