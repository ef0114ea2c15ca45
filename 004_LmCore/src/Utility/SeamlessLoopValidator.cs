/*
 * For a marking file in seamless loop mode, sets one of three errors on its laser base setting.
 * The errors are raised for more than one markable object, for a single object inside an enabled
 * group, or for a single POINTRAD object. All three codes are written on every call, empty when
 * not raised, so errors from an earlier call are cleared.
 */
using System.Collections.Generic;
using System.Linq;
using LmCore.MarkingData;

namespace LmCore.Utility
{
    internal static class SeamlessLoopValidator
    {
        internal static void Validate(MarkingFile file)
        {
            // A file missing its general or laser settings returns without writing any error.
            if (file == null || file.General == null || file.LaserBaseSetting == null)
            {
                return;
            }

            var errorCode1 = "NLM_SLMultipleObjectError";
            var errorCode2 = "NLM_SLStepRepeatError";
            var errorCode3 = "NLM_SLProhibitPointRadObjectError";

            var err1 = string.Empty;
            var err2 = string.Empty;
            var err3 = string.Empty;

            if (file.GetIsSeamlessLoop())
            {
                var objs = new List<MarkingObjectBase>();
                // Collection stops at two objects, because the checks below only distinguish one
                // object from more than one.
                foreach (var group in file.FindGroups(g => g.IsMarkable))
                {
                    foreach (var obj in group.FindObjects(o => o.IsMarkable))
                    {
                        objs.Add(obj);
                        if (objs.Count == 2)
                        {
                            break;
                        }
                    }
                    if (objs.Count == 2)
                    {
                        break;
                    }
                }

                if (objs.Count == 2)
                {
                    err1 = StringHelper.GetErrorMessage(errorCode1);
                }
                else if (objs.Count == 1)
                {
                    var obj = objs.First();
                    var group = obj.GetParent<ObjectGroup>();
                    // An enabled group takes priority; the POINTRAD error is raised only when the
                    // group is missing or disabled.
                    if (group != null && group.Enabled)
                    {
                        err2 = StringHelper.GetErrorMessage(errorCode2);
                    }
                    else if(obj.ObjectType == MarkingObjectType.POINTRAD)
                    {
                        err3 = StringHelper.GetErrorMessage(errorCode3);
                    }
                }
            }

            // エラー情報を通知
            var param = file.LaserBaseSetting;
            // Writing all three codes every time clears any error whose condition no longer holds.
            param.SetInstanceError(errorCode1, err1 ?? string.Empty);
            param.SetInstanceError(errorCode2, err2 ?? string.Empty);
            param.SetInstanceError(errorCode3, err3 ?? string.Empty);
        }
    }
}
