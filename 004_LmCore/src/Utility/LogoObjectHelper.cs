/*
 * Creates logo objects bound to a resource file, rebinds existing logos to a new resource file
 * while reporting the property changes, corrects stored resource keys, and prepares logos for
 * editing. Creating, rebinding and preparing all go through PrepareEditingObjectCore. It looks up
 * the resource and its cached vector conversion parameter through the IResourceFileProvider
 * service, may switch IsFixedVecConvertParameter on, and then applies the cached parameter to the
 * object. The helper holds no state apart from its single lazily created instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using LmCore.MarkingData;

namespace LmCore.Utility {
    public class LogoObjectHelper {
        private static LogoObjectHelper instance;

        [System.Diagnostics.DebuggerStepThrough]
        private LogoObjectHelper() {
        }

        [System.Diagnostics.DebuggerStepThrough]
        public static LogoObjectHelper GetInstance() {
            return instance ?? (instance = new LogoObjectHelper());
        }

        /// <summary>
        /// Returns null for a null resource file. Otherwise it builds a logo related to that file
        /// and prepares it with takeObjUsedFlags false and initIsFixed true. If the prepared object
        /// still has no resolved fixed conversion parameter, every DXF layer is toggled on.
        /// </summary>
        public LogoObject CreateNewObject(ResourceFile resourceFile) {
            LogWriter.Write(System.Diagnostics.TraceEventType.Information);
            if (resourceFile == null) { return null; }

            var dstObj = new LogoObject();
            dstObj.RelateFile(resourceFile);
            PrepareEditingObjectCore(dstObj, false, true);

            if (!dstObj.IsFixedVecConvertParameterResolved) {
                // Toggle DXF layers
                dstObj.DxfLayers.ToggleAll(true);
            }
            return dstObj;
        }

        /// <summary>
        /// Rebinds target to newResourceFile and returns, for each reported property, its
        /// descriptor (looked up on source) paired with the target's new value. If the source key
        /// equals the new key ignoring case, target is left untouched and the result is empty.
        /// After a rebind, DataResourceKey is always reported. UseVariableParameters, DxfLayers,
        /// ScaleX and ScaleY are reported only when target now differs from source.
        /// </summary>
        public IEnumerable<Tuple<PropertyDescriptor, object>> UpdateDataResourceKey(LogoObject source, LogoObject target, ResourceFile newResourceFile) {
            var srcResourceKey = source.DataResourceKey;
            var newResourceKey = newResourceFile.Key;
            if (StringHelper.CompareOrdinalIgnoreCase(srcResourceKey, newResourceKey)) {
                return Enumerable.Empty<Tuple<PropertyDescriptor, object>>();
            }

            target.SetDataResourceKey(newResourceKey, false);
            target.RelateFile(newResourceFile);
            // The fixed flag is cleared before preparing. PrepareEditingObjectCore only evaluates
            // the flag when it is false, so without this the decision made for the old file would
            // carry over to the new one.
            target.SetIsFixedVecConvertParameter(false);
            PrepareEditingObjectCore(target, false, true);

            if (!target.IsFixedVecConvertParameterResolved) {
                // Toggle DXF layers
                target.DxfLayers.ToggleAll(true);
            }

            // Prepared logo objects use its default scales.
            if (target.FileType != LogoFileType.DXF) {
                // Only non-DXF logos are reset to the default initial scale; a DXF target keeps
                // the ScaleX and ScaleY it already had.
                target.ScaleX = LmData.Properties.Constants.Default.LogoScaleInit;
                target.ScaleY = LmData.Properties.Constants.Default.LogoScaleInit;
            }

            var changedProps = new List<Tuple<PropertyDescriptor, object>>();
            var propDesc1 = PropertyNameHelper.GetPropertyDescriptor(source, nameof(LogoObject.DataResourceKey));
            changedProps.Add(Tuple.Create(propDesc1, (object)target.DataResourceKey));

            if (source.UseVariableParameters != target.UseVariableParameters) {
                var propDesc = PropertyNameHelper.GetPropertyDescriptor(source, nameof(LogoObject.UseVariableParameters));
                changedProps.Add(Tuple.Create(propDesc, (object)target.UseVariableParameters));
            }

            if (!source.DxfLayers.IsEqual(target.DxfLayers)) {
                var propDesc = PropertyNameHelper.GetPropertyDescriptor(source, nameof(LogoObject.DxfLayers));
                changedProps.Add(Tuple.Create(propDesc, (object)target.DxfLayers));
            }

            // Example: a source at scale 2 rebound to a non-DXF file takes the default initial
            // scale; if that default is not 2, both a ScaleX and a ScaleY entry are added.
            if (source.ScaleX != target.ScaleX) {
                var propDesc = PropertyNameHelper.GetPropertyDescriptor(source, nameof(LogoObject.ScaleX));
                changedProps.Add(Tuple.Create(propDesc, (object)target.ScaleX));
            }

            if (source.ScaleY != target.ScaleY) {
                var propDesc = PropertyNameHelper.GetPropertyDescriptor(source, nameof(LogoObject.ScaleY));
                changedProps.Add(Tuple.Create(propDesc, (object)target.ScaleY));
            }

            return changedProps;
        }

        /// <summary>
        /// A marking file has every logo in its groups corrected, a single logo is corrected
        /// directly, and any other item is ignored.
        /// </summary>
        public void CorrectDataResourceKey(ItemBase item) {
            switch (item) {
            case MarkingFile file:
                var logos = file.FindObjects<LogoObject>();
                foreach (var logo in logos) {
                    this.CorrectDataResourceKeyCore(logo);
                }
                break;
            case LogoObject logoObj:
                this.CorrectDataResourceKeyCore(logoObj);
                break;
            default:
                break;
            }
        }

        /// <summary>
        /// Looks up the logo resource by the stored key. If it is found and its Key differs from
        /// the stored key under ordinal comparison, the stored key is replaced by the resource's
        /// Key. Nothing changes when the provider service or the resource is missing.
        /// </summary>
        private void CorrectDataResourceKeyCore(LogoObject obj) {
            // Does the logo resouce file that has the key exist?
            if (obj == null) { return; }
            var fileProvider = ServiceLocator.Instance.GetService<IResourceFileProvider>();
            var resource = fileProvider?.GetLogoResource(obj?.DataResourceKey);
            if (resource == null) { return; }

            // Does DataResourceKey value need to be corrected?
            if (!StringHelper.CompareOrdinal(obj.DataResourceKey, resource.Key)) {
                obj.SetDataResourceKey(resource.Key, true);
            }
        }

        /// <summary>
        /// Uses the same dispatch as CorrectDataResourceKey: each logo in a marking file, or the
        /// single logo, is prepared with the given flags.
        /// </summary>
        public void PrepareEditingObject(ItemBase item, bool takeObjUsedFlags, bool initIsFixed) {
            switch (item) {
            case MarkingFile file:
                var logos = file.FindObjects<LogoObject>();
                foreach (var logo in logos) {
                    this.PrepareEditingObjectCore(logo, takeObjUsedFlags, initIsFixed);
                }
                break;
            case LogoObject logoObj:
                this.PrepareEditingObjectCore(logoObj, takeObjUsedFlags, initIsFixed);
                break;
            default:
                break;
            }
        }

        /// <summary>
        /// Prepare the logo for editing
        /// </summary>
        /// <param name="obj">Target object</param>
        /// <param name="takeObjUsedFlags">
        /// True if the value of IsFixedVecConvertParameter should be copied from the object, otherwise false
        /// </param>
        private void PrepareEditingObjectCore(LogoObject obj, bool takeObjUsedFlags, bool initIsFixed) {
            if (obj == null) { return; }

            // Obtain vector converting parameter
            var fileProvider = ServiceLocator.Instance.GetService<IResourceFileProvider>();
            var resource = fileProvider?.GetLogoResource(obj.DataResourceKey);
            var type = obj.FileType;
            // The object is left untouched unless the resource exists and its file type passes
            // IsVecExFileType.
            if ((resource == null) || !type.IsVecExFileType()) { return; }

            // param is null when nothing is cached; the checks below and the final SetTo call both
            // tolerate that.
            var param = fileProvider?.GetCachedVecConvertParameter(obj.DataResourceKey);

            // Update "IsFixedVecConvertParameter" property
            var oldIsFixed = obj.IsFixedVecConvertParameter;
            var newIsFixed = oldIsFixed;
            // The flag is only ever raised here, never cleared, so an already fixed object stays
            // fixed. It becomes fixed in any of these cases: the feature limit check reports
            // FLK_FEATURE_V2000_1 as unsupported; the file type lacks intermediate data support;
            // or, only when initIsFixed is set, the cached parameter is already resolved or the
            // resource has no intermediate data.
            if (!oldIsFixed) {
                // If intermediate data is not supported, use converted CSV file to avoid hex.
                if (FunctionLimitChecker.Current.IsNotSupported(FunctionLimitKeys.FLK_FEATURE_V2000_1)) {
                    newIsFixed = true;
                } else if (!type.IsIntermediateDataSupportedType()) {
                    newIsFixed = true;
                } else if (initIsFixed) {
                    if (param?.IsFixedVecConvertParameterResolved == true) {
                        newIsFixed = true;
                    } else if (!resource.DetermineIntermediateDataExists()) {
                        newIsFixed = true;
                    }
                }
                // The setter is called only on an actual change of value.
                if (oldIsFixed != newIsFixed) {
                    obj.SetIsFixedVecConvertParameter(newIsFixed);
                }
            }

            // Take parameter
            param?.SetTo(obj, takeObjUsedFlags);
        }
    }
}
