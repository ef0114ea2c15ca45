/*
 * Converts logo objects and their file-name strings between binary object records and LogoObject.
 * Reading sets the file type first, because the fields that apply depend on it: VEC uses the scale
 * fields, and types that support intermediate data use size, fill and layer fields. Writing stores
 * the record and the name, then one or two file-name string elements depending on the type. When
 * those strings are read back, HandleStringObjParam turns the LogoFile string into the logo's data
 * resource key. For non-VEC types, only the stem of the file name is kept and a resolved extension
 * is appended.
 */
namespace LmConv.MarkFile.ElementConverters {
  using System;
  using System.IO;
  using LmCore;
  using LmCore.MarkingData;
  using LmCore.Utility;
  using LmData.Properties;

  /// <summary>
  /// ロゴデータ図形の読込み/書込み機能をサポートするクラスです。
  /// </summary>
  internal class LogoObjectConverter : ObjectElementConverter {
    #region implements ObjectElementConverter

    /// <summary>
    /// 継承クラスでオーバーライドされる場合、指定された情報から、各情報に対応したモデルのインスタンスを生成して返します。
    /// </summary>
    /// <param name="objEntry">読込み元の情報を参照するポインタ</param>
    /// <returns>生成したモデルのインスタンス</returns>
    protected override unsafe MarkingObjectBase CreateMarkingObject(TObjectElement* objEntry) {
      return new LogoObject();
    }

    /// <summary>
    /// 継承クラスでオーバーライドされる場合、指定された読込み用の情報からモデルのインスタンスに情報をセットします。
    /// </summary>
    /// <param name="obj">情報をセットする先のモデルのインスタンス</param>
    /// <param name="objectEntry">読込み用の情報を参照するポインタ</param>
    protected override unsafe void ReadTypeSpecified(MarkingObjectBase obj, TObjectElement* objectEntry) {
      var logo = obj as LogoObject;
      if (null == logo) {
        throw new InvalidOperationException("obj isn't LogoObject.");
      }

      var entry = ((TLogoObjectElement*)(objectEntry));
      // The file type is set before the branches below, because they test logo.FileType.
      logo.SetFileType((LogoFileType)entry->logo_type);
      // UseVariableParameters ends up false for VEC logos, for types without intermediate data,
      // and for files older than V2000.
      var variable = false;
      if (LogoFileType.VEC == logo.FileType) {
        logo.ScaleX = entry->scale_x;
        logo.ScaleY = entry->scale_y;
      } else if (logo.FileType.IsIntermediateDataSupportedType()) {
        logo.Width = entry->width;
        logo.Height = entry->height;
        logo.BasePosition = (BasePosition)entry->origin;
        logo.AspectRatio = (AspectRatioType)entry->aspect_ratio;
        logo.FillPitch = entry->fill_pitch;
        logo.Font = entry->font;
        // The four 32-bit used-layer words are passed together so the layer list can be rebuilt
        // from them.
        var usedlayers = new Tuple<uint, uint, uint, uint>(entry->used_layer_0, entry->used_layer_1, entry->used_layer_2, entry->used_layer_3);
        logo.SetDxfLayers(logo.DxfLayers.RebuildLayers(usedlayers));
        if (this.ReadingFileVersion >= (int)MarkFileVersion.V2000) {
          variable = Convert.ToBoolean(entry->variable_param);
        }
        if (this.ReadingFileVersion >= (int)MarkFileVersion.V2002) {
          logo.FillAngle = entry->fill_angle;
          // A fill type that FillMethodType does not define falls back to the enum's zero value
          // instead of keeping the raw number.
          logo.FillMethod = Enum.IsDefined(typeof(FillMethodType), (FillMethodType)entry->fill_type) ? (FillMethodType)entry->fill_type : 0;
        }
      }
      logo.UseVariableParameters = variable;
    }

    /// <summary>
    /// 継承クラスでオーバーライドされる場合、指定された情報をもとに、バッファーに格納可能な形式に変換します。
    /// </summary>
    /// <param name="buffer">バッファーオブジェクト</param>
    /// <param name="position">格納開始位置</param>
    /// <param name="count">格納した要素数</param>
    /// <param name="obj">変換元の情報を提供するモデルのインスタンス。</param>
    protected override unsafe void WriteElements(Common.ExtendableBuffer buffer, ref int position, ref int count, MarkingObjectBase obj) {
      var logo = obj as LogoObject;
      if (null == logo) {
        throw new InvalidOperationException("obj isn't LogoObject.");
      }

      var len = sizeof(TLogoObjectElement);

      buffer.Alloc(len);
      fixed (byte* p = &buffer.Buffer[position]) {
        var entry = ((TLogoObjectElement*)(p));
        this.WriteCommon((TObjectElement*)(entry), obj, len, ObjectType.Logo);
        entry->logo_type = (byte)logo.FileType;
        // The resolved scales are written for every file type, although only VEC logos read them
        // back.
        entry->scale_x = logo.ScaleXResolved;
        entry->scale_y = logo.ScaleYResolved;
        if (logo.FileType.IsIntermediateDataSupportedType()) {
          entry->width = logo.Width;
          entry->height = logo.Height;
          entry->origin = (byte)logo.BasePosition;
          entry->aspect_ratio = (byte)logo.AspectRatio;
          entry->fill_pitch = logo.FillPitch;
          entry->font = Convert.ToByte(logo.Font);
          // The stored byte is the negation of IsFixedVecConvertParameterResolved. The reader puts
          // it into UseVariableParameters, which is set only for V2000 files and later.
          entry->variable_param = Convert.ToByte(!logo.IsFixedVecConvertParameterResolved);
          entry->fill_type = Convert.ToByte(logo.FillMethod);
          var usedlayers = logo.DxfLayers.GetUsedFlags();
          entry->used_layer_0 = usedlayers.Item1;
          entry->used_layer_1 = usedlayers.Item2;
          entry->used_layer_2 = usedlayers.Item3;
          entry->used_layer_3 = usedlayers.Item4;
          entry->fill_angle = logo.FillAngle;
        }
      }
      position += len;
      count += 1;
      StringElementConverter.Write(buffer, ref position, ref count, StringType.Name, obj.Name);
      // For non-VEC types, two strings follow the name. LogoFile holds the file-name stem with the
      // extension resolved from the key, so "dir/mark.dxf" contributes the stem "mark". LogoFile2
      // holds the full key.
      if (LogoFileType.VEC != logo.FileType) {
        if (!string.IsNullOrEmpty(logo.DataResourceKey)) {
          var type = LmFileTypeExtention.GetFileType(logo.DataResourceKey);
          var ext = type.GetFileExtension(true);
          var name = Path.GetFileNameWithoutExtension(logo.DataResourceKey) + ext;
          StringElementConverter.Write(buffer, ref position, ref count, StringType.LogoFile, name);
        } else {
          // An empty LogoFile string is still written when there is no key, so a non-VEC logo
          // always writes the same number of string elements.
          var name = string.Empty;
          StringElementConverter.Write(buffer, ref position, ref count, StringType.LogoFile, name);
        }
        {
          var name = logo.DataResourceKey;
          StringElementConverter.Write(buffer, ref position, ref count, StringType.LogoFile2, name);
        }
      } else {
        {
          // A VEC logo writes its key unchanged as LogoFile and writes no LogoFile2.
          var name = logo.DataResourceKey;
          StringElementConverter.Write(buffer, ref position, ref count, StringType.LogoFile, name);
        }
      }
    }

    /// <summary>
    /// 継承クラスでオーバーライドされる場合、文字列要素の情報を、指定されたオブジェクトへ設定します。
    /// </summary>
    /// <param name="obj">情報をセットする先のオブジェクト</param>
    /// <param name="str">文字列</param>
    /// <param name="strtype">文字列の種類</param>
    protected override void HandleStringObjParam(MarkingObjectBase obj, string str, StringType strtype) {
      var logo = obj as LogoObject;
      if (null == logo) {
        throw new InvalidOperationException("obj isn't LogoObject.");
      }
      switch (strtype) {
      case StringType.LogoFile:
        // A VEC key is stored exactly as it was read.
        if (LogoFileType.VEC == logo.FileType) {
          logo.SetDataResourceKey(str, true);
        } else {
          // An empty LogoFile string leaves the existing key unchanged for non-VEC logos.
          if (!string.IsNullOrEmpty(str)) {
            var type = LmFileTypeExtention.GetFileType(str);
            // The key is rebuilt from the file-name stem plus an extension resolved with false,
            // while writing resolves it with true. The directory part of the stored string is
            // dropped.
            var ext = type.GetFileExtension(false);
            logo.SetDataResourceKey(Path.GetFileNameWithoutExtension(str) + ext, true);
          }
        }
        break;
      // LogoFile2 is read but not applied; the key comes only from LogoFile.
      case StringType.LogoFile2:
        // 現状は何もしない。
        break;
      default:
        // Other string types, such as the name, are handled by the base converter.
        base.HandleStringObjParam(obj, str, strtype);
        break;
      }
    }
    #endregion
  }
}
