namespace LmData.Properties {
    /// <summary>
    ///   厳密に型指定されたリソース クラスです。文字列の検索などを行います。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    public partial class Resources {

/// <summary>
        ///　サーバに接続できないことを伝えるエラーメッセージです。
        /// </summary>
        public static string E228 {
            get {
                return ResourceManager.GetString("E228", resourceCulture);
            }
        }
        /// <summary>
        ///エラーメッセージを表示します（JSONファイル作成エラー）。
        /// </summary>
        public static string E229 {
            get {
                return ResourceManager.GetString("E229", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（JSONファイル読み込みエラー）。
        /// </summary>
        public static string E230 {
            get {
                return ResourceManager.GetString("E230", resourceCulture);
            }
        }
        /// <summary>
        ///エラーメッセージを表示します（JSONファイル削除エラー）。
        /// </summary>
        public static string E231 {
            get {
                return ResourceManager.GetString("E231", resourceCulture);
            }
        }
        /// <summary>
        ///エラーメッセージを表示します（JSONファイル一覧取得エラ-）。
        /// </summary>
        public static string E232 {
            get {
                return ResourceManager.GetString("E232", resourceCulture);
            }
        }

        /// <summary>
        ///メッセージコードを表示します（文言なし）。
        /// </summary>
        public static string E233 {
            get {
                return ResourceManager.GetString("E233", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（JSONファイル非表示登録エラ-）。
        /// </summary>
        public static string E234 {
            get {
                return ResourceManager.GetString("E234", resourceCulture);
            }
        }
        /// <summary>
        ///エラーメッセージを表示します（JSONファイル非表示解除エラ-）。
        /// </summary>
        public static string E235 {
            get {
                return ResourceManager.GetString("E235", resourceCulture);
            }
        }
        /// <summary>
        ///エラーメッセージを表示します（JSONファイル非表示取得エラ-）。
        /// </summary>
        public static string E236 {
            get {
                return ResourceManager.GetString("E236", resourceCulture);
            }
        }
        /// <summary>
        ///メッセージコードを表示します（文言なし）。
        /// </summary>
        public static string E237 {
            get {
                return ResourceManager.GetString("E237", resourceCulture);
            }
        }

        /// <summary>
        ///メッセージコードを表示します（文言なし）。
        /// </summary>
        public static string E240 {
            get {
                return ResourceManager.GetString("E240", resourceCulture);
            }
        }

        /// <summary>
        ///メッセージコードを表示します（文言なし）。
        /// </summary>
        public static string E241 {
            get {
                return ResourceManager.GetString("E241", resourceCulture);
            }
        }

        /// <summary>
        ///メッセージコードを表示します（文言なし）。
        /// </summary>
        public static string E242 {
            get {
                return ResourceManager.GetString("E242", resourceCulture);
            }
        }

        /// <summary>
        ///メッセージコードを表示します（文言なし）。
        /// </summary>
        public static string E243 {
            get {
                return ResourceManager.GetString("E243", resourceCulture);
            }
        }

        /// <summary>
        ///メッセージコードを表示します（文言なし）。
        /// </summary>
        public static string E245 {
            get {
                return ResourceManager.GetString("E245", resourceCulture);
            }
        }

        /// <summary>
        ///メッセージコードを表示します（文言なし）。
        /// </summary>
        public static string E246 {
            get {
                return ResourceManager.GetString("E246", resourceCulture);
            }
        }

        /// <summary>
        ///メッセージコードを表示します（文言なし）。
        /// </summary>
        public static string E247 {
            get {
                return ResourceManager.GetString("E247", resourceCulture);
            }
        }

        /// <summary>
        ///メッセージコードを表示します（文言なし）。
        /// </summary>
        public static string E248 {
            get {
                return ResourceManager.GetString("E248", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（ポジション更新エラ-）。
        /// </summary>
        public static string E250 {
            get {
                return ResourceManager.GetString("E250", resourceCulture);
            }
        }

        /// <summary>
        ///処理を表示します（確認用）。
        /// </summary>
        public static string E2501 {
            get {
                return ResourceManager.GetString("E2501", resourceCulture);
            }
        }

        /// <summary>
        ///処理を表示します（確認用）。
        /// </summary>
        public static string E2502 {
            get {
                return ResourceManager.GetString("E2502", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（ポジションブロック位置取得エラー）。
        /// </summary>
        public static string E251 {
            get {
                return ResourceManager.GetString("E251", resourceCulture);
            }
        }

        /// <summary>
        ///処理を表示します（確認用）。
        /// </summary>
        public static string E252 {
            get {
                return ResourceManager.GetString("E252", resourceCulture);
            }
        }

        /// <summary>
        ///処理を表示します（確認用）。
        /// </summary>
        public static string E253 {
            get {
                return ResourceManager.GetString("E253", resourceCulture);
            }
        }

        /// <summary>
        ///処理を表示します（確認用）。
        /// </summary>
        public static string E254 {
            get {
                return ResourceManager.GetString("E254", resourceCulture);
            }
        }

        /// <summary>
        ///メッセージコードを表示します（文言なし）。
        /// </summary>
        public static string E255 {
            get {
                return ResourceManager.GetString("E255", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（ポジションブロック登録エラ-）。
        /// </summary>
        public static string E260 {
            get {
                return ResourceManager.GetString("E260", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（ファイル名指定エラ-）。
        /// </summary>
        public static string E2601 {
            get {
                return ResourceManager.GetString("E2601", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（接続タイプ取得エラ-）。
        /// </summary>
        public static string E2602 {
            get {
                return ResourceManager.GetString("E2602", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（ポジションファイル作成エラ-）。
        /// </summary>
        public static string E2606 {
            get {
                return ResourceManager.GetString("E2606", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（只見ブロック最大数オーバ-）。
        /// </summary>
        public static string E2607 {
            get {
                return ResourceManager.GetString("E2607", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（ブロック番号最大数オーバ-）。
        /// </summary>
        public static string E2608 {
            get {
                return ResourceManager.GetString("E2608", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（ポジション存在チェックエラ-）。
        /// </summary>
        public static string E2609 {
            get {
                return ResourceManager.GetString("E2609", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（ポジションブロック存在チェックエラ-）。
        /// </summary>
        public static string E261 {
            get {
                return ResourceManager.GetString("E261", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（ポジションファイル関係）。
        /// </summary>
        public static string E2610 {
            get {
                return ResourceManager.GetString("E2610", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（スキャンポジションブロック配列エラ-）。
        /// </summary>
        public static string E2611 {
            get {
                return ResourceManager.GetString("E2611", resourceCulture);
            }
        }

        /// <summary>
        ///処理を表示します（確認用）。
        /// </summary>
        public static string E2612 {
            get {
                return ResourceManager.GetString("E2612", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（ポジションブロック変換エラ-）。
        /// </summary>
        public static string E2613 {
            get {
                return ResourceManager.GetString("E2613", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（密結合エンコード取得エラ-）。
        /// </summary>
        public static string E2614 {
            get {
                return ResourceManager.GetString("E2614", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（ファイル名ソートエラ-）。
        /// </summary>
        public static string E262 {
            get {
                return ResourceManager.GetString("E262", resourceCulture);
            }
        }

        /// <summary>
        ///メッセージを表示します（エンコード変換エラ-）。
        /// </summary>
        public static string E2620 {
            get {
                return ResourceManager.GetString("E2620", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（ポジションブロック変更エラ-）。
        /// </summary>
        public static string E263 {
            get {
                return ResourceManager.GetString("E263", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（ポジションブロック削除エラ-）。
        /// </summary>
        public static string E264 {
            get {
                return ResourceManager.GetString("E264", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（ポジションブロック存在エラ-）。
        /// </summary>
        public static string E266 {
            get {
                return ResourceManager.GetString("E266", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（割り付け文字配置No取得エラ-）。
        /// </summary>
        public static string E2660 {
            get {
                return ResourceManager.GetString("E2660", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（配置位置Noから割り付け文字データ取得エラ-）。
        /// </summary>
        public static string E2661 {
            get {
                return ResourceManager.GetString("E2661", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（割り付け文字配置位置Noの明細存在チェックエラ-）。
        /// </summary>
        public static string E2662 {
            get {
                return ResourceManager.GetString("E2662", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（配置位置Noから割り付け文字データ取得エラ-）。
        /// </summary>
        public static string E2664 {
            get {
                return ResourceManager.GetString("E2664", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（配置位置Noから割り付け文字データ取得エラ-）。
        /// </summary>
        public static string E2665 {
            get {
                return ResourceManager.GetString("E2665", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（割り付け文字配置取得エラ-）。
        /// </summary>
        public static string E2666 {
            get {
                return ResourceManager.GetString("E2666", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（ポジション登録エラ-）。
        /// </summary>
        public static string E270 {
            get {
                return ResourceManager.GetString("E270", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（ポジション読込エラ-）。
        /// </summary>
        public static string E271 {
            get {
                return ResourceManager.GetString("E271", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（ポジション変更エラ-）。
        /// </summary>
        public static string E272 {
            get {
                return ResourceManager.GetString("E272", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（ポジション削除エラ-）。
        /// </summary>
        public static string E273 {
            get {
                return ResourceManager.GetString("E273", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（ポジションデータ除外確認エラ-）。
        /// </summary>
        public static string E274 {
            get {
                return ResourceManager.GetString("E274", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（ポジションデータ除外状態取得エラ-）。
        /// </summary>
        public static string E275 {
            get {
                return ResourceManager.GetString("E275", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（ポジションファイルエラ-）。
        /// </summary>
        public static string E276 {
            get {
                return ResourceManager.GetString("E276", resourceCulture);
            }
        }

        /// <summary>
        ///メッセージコードを表示します（文言なし）。
        /// </summary>
        public static string E277 {
            get {
                return ResourceManager.GetString("E277", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（スキャンスタック登録エラ-）。
        /// </summary>
        public static string E280 {
            get {
                return ResourceManager.GetString("E280", resourceCulture);
            }
        }

        /// <summary>
        ///メッセージコードを表示します（文言なし）。
        /// </summary>
        public static string E2800 {
            get {
                return ResourceManager.GetString("E2800", resourceCulture);
            }
        }

        /// <summary>
        ///メッセージコードを表示します（文言なし）。
        /// </summary>
        public static string E2801 {
            get {
                return ResourceManager.GetString("E2801", resourceCulture);
            }
        }

        /// <summary>
        ///メッセージコードを表示します（文言なし）。
        /// </summary>
        public static string E2802 {
            get {
                return ResourceManager.GetString("E2802", resourceCulture);
            }
        }

        /// <summary>
        ///メッセージコードを表示します（文言なし）。
        /// </summary>
        public static string E2803 {
            get {
                return ResourceManager.GetString("E2803", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（レベル計測ブロック登録エラ-）。
        /// </summary>
        public static string E281 {
            get {
                return ResourceManager.GetString("E281", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（レベル計測平面データ取得エラ-）。
        /// </summary>
        public static string E282 {
            get {
                return ResourceManager.GetString("E282", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（レベル計測ブロック読込エラ-）。
        /// </summary>
        public static string E283 {
            get {
                return ResourceManager.GetString("E283", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（レベル計測ブロック変更エラ-）。
        /// </summary>
        public static string E284 {
            get {
                return ResourceManager.GetString("E284", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（レベル計測ブロック削除エラ-）。
        /// </summary>
        public static string E285 {
            get {
                return ResourceManager.GetString("E285", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（レベル計測ブロック非表示エラ-）。
        /// </summary>
        public static string E286 {
            get {
                return ResourceManager.GetString("E286", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（レベル計測ブロック存在チェック）。
        /// </summary>
        public static string E287 {
            get {
                return ResourceManager.GetString("E287", resourceCulture);
            }
        }

        /// <summary>
        ///処理を表示します（確認用）。
        /// </summary>
        public static string E290 {
            get {
                return ResourceManager.GetString("E290", resourceCulture);
            }
        }

        /// <summary>
        /// ざぐりマシン逃げ幅取得エラーメッセージを表示します。
        /// </summary>
        public static string E2901 {
            get { return ResourceManager.GetString("E2901", resourceCulture); }
        }
        public static string E2902 {
            get {
                return ResourceManager.GetString("E2902", resourceCulture);
            }
        }
        /// <summary>
        ///エラーメッセージを表示します（計測ブロック登録エラ-）。
        /// </summary>
        public static string E291 {
            get {
                return ResourceManager.GetString("E291", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（計測ブロック確認エラ-）。
        /// </summary>
        public static string E2910 {
            get {
                return ResourceManager.GetString("E2910", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（計測ブロック配列エラ-）。
        /// </summary>
        public static string E2911 {
            get {
                return ResourceManager.GetString("E2911", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（計測ブロック読込エラ-）。
        /// </summary>
        public static string E292 {
            get {
                return ResourceManager.GetString("E292", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（計測ブロック変更エラ-）。
        /// </summary>
        public static string E2920 {
            get {
                return ResourceManager.GetString("E2920", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（計測ブロック削除エラ-）。
        /// </summary>
        public static string E2930 {
            get {
                return ResourceManager.GetString("E2930", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（その他エラ-）。
        /// </summary>
        public static string E2999 {
            get {
                return ResourceManager.GetString("E2999", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（クリア時見本イメージ取得エラ-）。
        /// </summary>
        public static string E300 {
            get {
                return ResourceManager.GetString("E300", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（停止ワーク情報取得エラ-）。
        /// </summary>
        public static string E310 {
            get {
                return ResourceManager.GetString("E310", resourceCulture);
            }
        }

        /// <summary>
        ///処理を表示します（確認用）。
        /// </summary>
        public static string E311 {
            get {
                return ResourceManager.GetString("E311", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（データベース更新エラ-）。
        /// </summary>
        public static string E320 {
            get {
                return ResourceManager.GetString("E320", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（規定回数繰り返しエラ-）。
        /// </summary>
        public static string E330 {
            get {
                return ResourceManager.GetString("E330", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（DB接続エラ-）。
        /// </summary>
        public static string E350 {
            get {
                return ResourceManager.GetString("E350", resourceCulture);
            }
        }

        /// <summary>
        ///メッセージコードを表示します（文言なし）。
        /// </summary>
        public static string E351 {
            get {
                return ResourceManager.GetString("E351", resourceCulture);
            }
        }

        /// <summary>
        ///メッセージコードを表示します（文言なし）。
        /// </summary>
        public static string E352 {
            get {
                return ResourceManager.GetString("E352", resourceCulture);
            }
        }

        /// <summary>
        ///メッセージコードを表示します（文言なし）。
        /// </summary>
        public static string E353 {
            get {
                return ResourceManager.GetString("E353", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（データベース更新エラ-）。
        /// </summary>
        public static string E360 {
            get {
                return ResourceManager.GetString("E360", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（プリセット値ブロック登録エラ-）。
        /// </summary>
        public static string E370 {
            get {
                return ResourceManager.GetString("E370", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（プリセット値取得エラ-）。
        /// </summary>
        public static string E371 {
            get {
                return ResourceManager.GetString("E371", resourceCulture);
            }
        }

        /// <summary>
        ///メッセージコードを表示します（文言なし）。
        /// </summary>
        public static string E372 {
            get {
                return ResourceManager.GetString("E372", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（プリセット値ブロック削除エラ-）。
        /// </summary>
        public static string E373 {
            get {
                return ResourceManager.GetString("E373", resourceCulture);
            }
        }

        /// <summary>
        ///処理を表示します（確認用）。
        /// </summary>
        public static string E374 {
            get {
                return ResourceManager.GetString("E374", resourceCulture);
            }
        }

        /// <summary>
        ///設定値を表示します（確認用）。
        /// </summary>
        public static string E380 {
            get {
                return ResourceManager.GetString("E380", resourceCulture);
            }
        }

        /// <summary>
        ///処理を表示します（確認用）。
        /// </summary>
        public static string E400 {
            get {
                return ResourceManager.GetString("E400", resourceCulture);
            }
        }

        /// <summary>
        ///処理を表示します（確認用）。
        /// </summary>
        public static string E401 {
            get {
                return ResourceManager.GetString("E401", resourceCulture);
            }
        }

        /// <summary>
        ///処理を表示します（確認用）。
        /// </summary>
        public static string E402 {
            get {
                return ResourceManager.GetString("E402", resourceCulture);
            }
        }

        /// <summary>
        ///処理を表示します（確認用）。
        /// </summary>
        public static string E403 {
            get {
                return ResourceManager.GetString("E403", resourceCulture);
            }
        }

        /// <summary>
        ///処理を表示します（確認用）。
        /// </summary>
        public static string E404 {
            get {
                return ResourceManager.GetString("E404", resourceCulture);
            }
        }

        /// <summary>
        ///処理を表示します（確認用）。
        /// </summary>
        public static string E404_Release {
            get {
                return ResourceManager.GetString("E404_Release", resourceCulture);
            }
        }

        /// <summary>
        ///処理を表示します（確認用）。
        /// </summary>
        public static string E405 {
            get {
                return ResourceManager.GetString("E405", resourceCulture);
            }
        }

        /// <summary>
        ///処理を表示します（確認用２）。
        /// </summary>
        public static string E410 {
            get {
                return ResourceManager.GetString("E410", resourceCulture);
            }
        }

        /// <summary>
        ///処理を表示します（確認用２）。
        /// </summary>
        public static string E411 {
            get {
                return ResourceManager.GetString("E411", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（入力装置用設定ファイル取得エラー）。
        /// </summary>
        public static string E450 {
            get {
                return ResourceManager.GetString("E450", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（入力装置用設定ファイル変更エラー）。
        /// </summary>
        public static string E451 {
            get {
                return ResourceManager.GetString("E451", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（色取得エラー）。
        /// </summary>
        public static string E452 {
            get {
                return ResourceManager.GetString("E452", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（ズームレート取得エラー）。
        /// </summary>
        public static string E453 {
            get {
                return ResourceManager.GetString("E453", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（入力装置用設定ファイル無し）。
        /// </summary>
        public static string E460 {
            get {
                return ResourceManager.GetString("E460", resourceCulture);
            }
        }

        /// <summary>
        ///処理を表示します（確認用）。
        /// </summary>
        public static string E500 {
            get {
                return ResourceManager.GetString("E500", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（レーザ発振器用設定ファイル取得エラー）。
        /// </summary>
        public static string E501 {
            get {
                return ResourceManager.GetString("E501", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（レーザ発振器用設定ファイル変更エラー）。
        /// </summary>
        public static string E502 {
            get {
                return ResourceManager.GetString("E502", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（レーザ発振器用設定ファイル無し）。
        /// </summary>
        public static string E503 {
            get {
                return ResourceManager.GetString("E503", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（レーザ発振器用設定ファイル取得エラー）。
        /// </summary>
        public static string E505 {
            get {
                return ResourceManager.GetString("E505", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（SetPWMParametersが正しく行えませんでした）。
        /// </summary>
        public static string E508 {
            get {
                return ResourceManager.GetString("E508", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（Product entries are not properly initialized.）。
        /// </summary>
        public static string E509 {
            get {
                return ResourceManager.GetString("E509", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（加工情報取得エラー）。
        /// </summary>
        public static string E520 {
            get {
                return ResourceManager.GetString("E520", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（候補無し）。
        /// </summary>
        public static string E521 {
            get {
                return ResourceManager.GetString("E521", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（整形データ無し）。
        /// </summary>
        public static string E522 {
            get {
                return ResourceManager.GetString("E522", resourceCulture);
            }
        }

        /// <summary>
        ///処理を表示します（確認用）。
        /// </summary>
        public static string E530 {
            get {
                return ResourceManager.GetString("E530", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（加工実績情報登録エラー）。
        /// </summary>
        public static string E531 {
            get {
                return ResourceManager.GetString("E531", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（加工実績情報更新エラー）。
        /// </summary>
        public static string E532 {
            get {
                return ResourceManager.GetString("E532", resourceCulture);
            }
        }

        /// <summary>
        ///処理を表示します（確認用）。
        /// </summary>
        public static string E540 {
            get {
                return ResourceManager.GetString("E540", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（レベル計測処理加工情報登録エラー）。
        /// </summary>
        public static string E541 {
            get {
                return ResourceManager.GetString("E541", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（レベル計測処理加工情報更新エラー）。
        /// </summary>
        public static string E542 {
            get {
                return ResourceManager.GetString("E542", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（コラムエラー取得ファイル読込エラー）。
        /// </summary>
        public static string E550 {
            get {
                return ResourceManager.GetString("E550", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（コラムエラー書込ファイル書込エラー）。
        /// </summary>
        public static string E551 {
            get {
                return ResourceManager.GetString("E551", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（コラムエラー取得ファイル読込エラー）。
        /// </summary>
        public static string E552 {
            get {
                return ResourceManager.GetString("E552", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（コラムエラー書込ファイル書込エラー）。
        /// </summary>
        public static string E553 {
            get {
                return ResourceManager.GetString("E553", resourceCulture);
            }
        }

        /// <summary>
        ///処理を表示します（確認用）。
        /// </summary>
        public static string E554 {
            get {
                return ResourceManager.GetString("E554", resourceCulture);
            }
        }

        /// <summary>
        ///処理を表示します（確認用）。
        /// </summary>
        public static string E555 {
            get {
                return ResourceManager.GetString("E555", resourceCulture);
            }
        }

        /// <summary>
        ///処理を表示します（確認用）。
        /// </summary>
        public static string E556 {
            get {
                return ResourceManager.GetString("E556", resourceCulture);
            }
        }

        /// <summary>
        ///処理を表示します（確認用）。
        /// </summary>
        public static string E557 {
            get {
                return ResourceManager.GetString("E557", resourceCulture);
            }
        }

        /// <summary>
        ///処理を表示します（確認用）。
        /// </summary>
        public static string E558 {
            get {
                return ResourceManager.GetString("E558", resourceCulture);
            }
        }

        /// <summary>
        ///処理を表示します（確認用２）。
        /// </summary>
        public static string E559 {
            get {
                return ResourceManager.GetString("E559", resourceCulture);
            }
        }

        /// <summary>
        ///処理を表示します（確認用）。
        /// </summary>
        public static string E560 {
            get {
                return ResourceManager.GetString("E560", resourceCulture);
            }
        }

        /// <summary>
        ///処理を表示します（確認用）。
        /// </summary>
        public static string E570 {
            get {
                return ResourceManager.GetString("E570", resourceCulture);
            }
        }

        /// <summary>
        ///処理を表示します（確認用）。
        /// </summary>
        public static string E571 {
            get {
                return ResourceManager.GetString("E571", resourceCulture);
            }
        }

        /// <summary>
        ///処理を表示します（確認用）。
        /// </summary>
        public static string E572 {
            get {
                return ResourceManager.GetString("E572", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（動的リンクライブラリイ-ベント登録エラ-）。
        /// </summary>
        public static string E600 {
            get {
                return ResourceManager.GetString("E600", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（装置制御リセット関数取得エラ-）。
        /// </summary>
        public static string E601 {
            get {
                return ResourceManager.GetString("E601", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（装置制御リセット関数実行エラ-）。
        /// </summary>
        public static string E602 {
            get {
                return ResourceManager.GetString("E602", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（装置制御開始終了リセット関数取得エラ-）。
        /// </summary>
        public static string E603 {
            get {
                return ResourceManager.GetString("E603", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（装置制御開始終了リセット関数実行エラ-）。
        /// </summary>
        public static string E604 {
            get {
                return ResourceManager.GetString("E604", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（ピッチ変更関数取得エラ-）。
        /// </summary>
        public static string E605 {
            get {
                return ResourceManager.GetString("E605", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（ピッチ変更関数実行エラ-）。
        /// </summary>
        public static string E606 {
            get {
                return ResourceManager.GetString("E606", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（レーザ出力ON/OFF関数取得エラ-）。
        /// </summary>
        public static string E607 {
            get {
                return ResourceManager.GetString("E607", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（レーザ出力ON/OFF関数実行エラ-）。
        /// </summary>
        public static string E608 {
            get {
                return ResourceManager.GetString("E608", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（レーザ出力可関数取得エラ-）。
        /// </summary>
        public static string E609 {
            get {
                return ResourceManager.GetString("E609", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（レーザ出力可関数実行エラ-）。
        /// </summary>
        public static string E610 {
            get {
                return ResourceManager.GetString("E610", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（モータの原点検出有無関数取得エラ-）。
        /// </summary>
        public static string E611 {
            get {
                return ResourceManager.GetString("E611", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（モータの原点検出有無関数実行エラ-）。
        /// </summary>
        public static string E612 {
            get {
                return ResourceManager.GetString("E612", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（モータの原点検出停止位置指定関数取得エラ-）。
        /// </summary>
        public static string E613 {
            get {
                return ResourceManager.GetString("E613", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（モータの原点検出指定関数実行エラ-）。
        /// </summary>
        public static string E614 {
            get {
                return ResourceManager.GetString("E614", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（送り用モータの原点サーチ関数取得エラ-）。
        /// </summary>
        public static string E615 {
            get {
                return ResourceManager.GetString("E615", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（送り用モータの原点サーチ関数実行エラ-）。
        /// </summary>
        public static string E616 {
            get {
                return ResourceManager.GetString("E616", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（送り用モータの原点設定関数取得エラ-）。
        /// </summary>
        public static string E617 {
            get {
                return ResourceManager.GetString("E617", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（送り用モータの原点設定関数実行エラ-）。
        /// </summary>
        public static string E618 {
            get {
                return ResourceManager.GetString("E618", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（送り用モータの絶対位置移動設定関数取得エラ-）。
        /// </summary>
        public static string E619 {
            get {
                return ResourceManager.GetString("E619", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（送り用モータの絶対位置移動設定関数実行エラ-）。
        /// </summary>
        public static string E620 {
            get {
                return ResourceManager.GetString("E620", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（モータの停止指定関数取得エラ-）。
        /// </summary>
        public static string E621 {
            get {
                return ResourceManager.GetString("E621", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（モータの停止指定関数実行エラ-）。
        /// </summary>
        public static string E622 {
            get {
                return ResourceManager.GetString("E622", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（現在位置取得関数取得エラ-）。
        /// </summary>
        public static string E623 {
            get {
                return ResourceManager.GetString("E623", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（動的リンクライブラリアン初期化起動終了関数実行エラ-）。
        /// </summary>
        public static string E624 {
            get {
                return ResourceManager.GetString("E624", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（現在位置取得関数取得エラ-）。
        /// </summary>
        public static string E625 {
            get {
                return ResourceManager.GetString("E625", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（装置制御リセット関数実行エラ-）。
        /// </summary>
        public static string E626 {
            get {
                return ResourceManager.GetString("E626", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（システム設定要求応答エラ-）。
        /// </summary>
        public static string E626_3 {
            get {
                return ResourceManager.GetString("E626_3", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（装置制御リセット関数実行エラ-）。
        /// </summary>
        public static string E627 {
            get {
                return ResourceManager.GetString("E627", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（システム設定要求応答エラ-）。
        /// </summary>
        public static string E627_3 {
            get {
                return ResourceManager.GetString("E627_3", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（切断エラ-）。
        /// </summary>
        public static string E628 {
            get {
                return ResourceManager.GetString("E628", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（指定ファイル無エラ-）。
        /// </summary>
        public static string E629 {
            get {
                return ResourceManager.GetString("E629", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（レーザＯＦＦ関数取得エラ-）。
        /// </summary>
        public static string E630 {
            get {
                return ResourceManager.GetString("E630", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（レーザＯＦＦ実行エラ-）。
        /// </summary>
        public static string E631 {
            get {
                return ResourceManager.GetString("E631", resourceCulture);
            }
        }

        /// <summary>
        ///処理を表示します（確認用）。
        /// </summary>
        public static string E640 {
            get {
                return ResourceManager.GetString("E640", resourceCulture);
            }
        }

        /// <summary>
        ///処理を表示します（加工先）。
        /// </summary>
        public static string E641 {
            get {
                return ResourceManager.GetString("E641", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（エラ-番号０）。
        /// </summary>
        public static string E650 {
            get {
                return ResourceManager.GetString("E650", resourceCulture);
            }
        }

        /// <summary>
        ///メッセージコードを表示します（文言なし）。
        /// </summary>
        public static string E651 {
            get {
                return ResourceManager.GetString("E651", resourceCulture);
            }
        }

        /// <summary>
        ///メッセージコードを表示します（文言なし）。
        /// </summary>
        public static string E652 {
            get {
                return ResourceManager.GetString("E652", resourceCulture);
            }
        }

        /// <summary>
        ///メッセージコードを表示します（文言なし）。
        /// </summary>
        public static string E653 {
            get {
                return ResourceManager.GetString("E653", resourceCulture);
            }
        }

        /// <summary>
        ///メッセージコードを表示します（文言なし）。
        /// </summary>
        public static string E654 {
            get {
                return ResourceManager.GetString("E654", resourceCulture);
            }
        }

        /// <summary>
        ///メッセージコードを表示します（文言なし）。
        /// </summary>
        public static string E655 {
            get {
                return ResourceManager.GetString("E655", resourceCulture);
            }
        }

        /// <summary>
        ///メッセージコードを表示します（文言なし）。
        /// </summary>
        public static string E656 {
            get {
                return ResourceManager.GetString("E656", resourceCulture);
            }
        }

        /// <summary>
        ///メッセージコードを表示します（文言なし）。
        /// </summary>
        public static string E657 {
            get {
                return ResourceManager.GetString("E657", resourceCulture);
            }
        }

        /// <summary>
        ///メッセージコードを表示します（文言なし）。
        /// </summary>
        public static string E658 {
            get {
                return ResourceManager.GetString("E658", resourceCulture);
            }
        }

        /// <summary>
        ///メッセージコードを表示します（文言なし）。
        /// </summary>
        public static string E659 {
            get {
                return ResourceManager.GetString("E659", resourceCulture);
            }
        }

        /// <summary>
        ///メッセージコードを表示します（文言なし）。
        /// </summary>
        public static string E660 {
            get {
                return ResourceManager.GetString("E660", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（原点サーチ中エラ-）。
        /// </summary>
        public static string E661 {
            get {
                return ResourceManager.GetString("E661", resourceCulture);
            }
        }

        /// <summary>
        ///メッセージコードを表示します（文言なし）。
        /// </summary>
        public static string E662 {
            get {
                return ResourceManager.GetString("E662", resourceCulture);
            }
        }

        /// <summary>
        ///メッセージコードを表示します（文言なし）。
        /// </summary>
        public static string E663 {
            get {
                return ResourceManager.GetString("E663", resourceCulture);
            }
        }

        /// <summary>
        ///メッセージコードを表示します（文言なし）。
        /// </summary>
        public static string E664 {
            get {
                return ResourceManager.GetString("E664", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（ＨＯＭＥ要求応答エラ-）。
        /// </summary>
        public static string E665 {
            get {
                return ResourceManager.GetString("E665", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（原点が見つからない（原点車載エラ-）。
        /// </summary>
        public static string E666 {
            get {
                return ResourceManager.GetString("E666", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（カメラ制御Native関数定義しく行えませんでした）。
        /// </summary>
        public static string E667 {
            get {
                return ResourceManager.GetString("E667", resourceCulture);
            }
        }

        /// <summary>
        ///メッセージを表示します（戻り値ツール×１）。
        /// </summary>
        public static string E668 {
            get {
                return ResourceManager.GetString("E668", resourceCulture);
            }
        }

        /// <summary>
        ///メッセージを表示します（戻り値ツール×１）。
        /// </summary>
        public static string E669 {
            get {
                return ResourceManager.GetString("E669", resourceCulture);
            }
        }

        /// <summary>
        ///処理を表示します（確認用）。
        /// </summary>
        public static string E670 {
            get {
                return ResourceManager.GetString("E670", resourceCulture);
            }
        }

        /// <summary>
        ///処理を表示します（確認用）。
        /// </summary>
        public static string E671 {
            get {
                return ResourceManager.GetString("E671", resourceCulture);
            }
        }

        /// <summary>
        ///処理を表示します（確認用）。
        /// </summary>
        public static string E672 {
            get {
                return ResourceManager.GetString("E672", resourceCulture);
            }
        }

        /// <summary>
        ///処理を表示します（確認用）。
        /// </summary>
        public static string E673 {
            get {
                return ResourceManager.GetString("E673", resourceCulture);
            }
        }

        /// <summary>
        ///処理を表示します（確認用）。
        /// </summary>
        public static string E674 {
            get {
                return ResourceManager.GetString("E674", resourceCulture);
            }
        }

        /// <summary>
        ///メッセージを表示します（Noが重複して登録出来ないことを示すメッセージ）。
        /// </summary>
        public static string E675 {
            get {
                return ResourceManager.GetString("E675", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（W/U切替装置制御による異常を報告するエラーメッセージ）。
        /// </summary>
        public static string E676 {
            get {
                return ResourceManager.GetString("E676", resourceCulture);
            }
        }

        /// <summary>
        ///メッセージを表示します（ワーク情報ファイルが見つからない場合に表示するメッセージ）。
        /// </summary>
        public static string E677 {
            get {
                return ResourceManager.GetString("E677", resourceCulture);
            }
        }

        /// <summary>
        ///メッセージを表示します（ワーク情報ファイルが見つからない場合に表示するメッセージ）。
        /// </summary>
        public static string E678 {
            get {
                return ResourceManager.GetString("E678", resourceCulture);
            }
        }

        /// <summary>
        ///メッセージを表示します（ワーク情報ファイルが見つからない場合に表示するメッセージ）。
        /// </summary>
        public static string E679 {
            get {
                return ResourceManager.GetString("E679", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（レーザ発振器制御による異常を報告するエラーメッセージ）。
        /// </summary>
        public static string E680 {
            get {
                return ResourceManager.GetString("E680", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（レーザ発振器制御による異常を報告するエラーメッセージ）。
        /// </summary>
        public static string E681 {
            get {
                return ResourceManager.GetString("E681", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（レーザ発振器制御による異常を報告するエラーメッセージ）。
        /// </summary>
        public static string E682 {
            get {
                return ResourceManager.GetString("E682", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（レーザ発振器制御による異常を報告するエラーメッセージ）。
        /// </summary>
        public static string E686 {
            get {
                return ResourceManager.GetString("E686", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（レーザ発振器制御による異常を報告するエラーメッセージ）。
        /// </summary>
        public static string E687 {
            get {
                return ResourceManager.GetString("E687", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（レーザ発振器制御による異常を報告するエラーメッセージ）。
        /// </summary>
        public static string E688 {
            get {
                return ResourceManager.GetString("E688", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（レーザ発振器制御による異常を報告するエラーメッセージ）。
        /// </summary>
        public static string E689 {
            get {
                return ResourceManager.GetString("E689", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（レーザ発振器制御による異常を報告するエラーメッセージ）。
        /// </summary>
        public static string E690 {
            get {
                return ResourceManager.GetString("E690", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（レーザ発振器制御による異常を報告するエラーメッセージ）。
        /// </summary>
        public static string E691 {
            get {
                return ResourceManager.GetString("E691", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（レーザ発振器制御による異常を報告するエラーメッセージ）。
        /// </summary>
        public static string E692 {
            get {
                return ResourceManager.GetString("E692", resourceCulture);
            }
        }

        /// <summary>
        ///メッセージを表示します（製品加工不可エラ-ァイルが見つからない場合に表示するメッセージ）。
        /// </summary>
        public static string E699 {
            get {
                return ResourceManager.GetString("E699", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（エッジ検出データ 計算実行エラ-）。
        /// </summary>
        public static string E710 {
            get {
                return ResourceManager.GetString("E710", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（エッジ検出データ 計算結果無し）。
        /// </summary>
        public static string E711 {
            get {
                return ResourceManager.GetString("E711", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（エッジ検出データ 計算結果取得エラ-）。
        /// </summary>
        public static string E712 {
            get {
                return ResourceManager.GetString("E712", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（システム設定ファイル関係エラ-）。
        /// </summary>
        public static string E714 {
            get {
                return ResourceManager.GetString("E714", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（システム設定ファイルSystem.config）。
        /// </summary>
        public static string E715 {
            get {
                return ResourceManager.GetString("E715", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（ファイル削除エラ-）。
        /// </summary>
        public static string E716 {
            get {
                return ResourceManager.GetString("E716", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（プロジェクトファイル関係取得エラ-）。
        /// </summary>
        public static string E717 {
            get {
                return ResourceManager.GetString("E717", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（実パス応答エラ-）。
        /// </summary>
        public static string E720 {
            get {
                return ResourceManager.GetString("E720", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（指定パスが見つからない）。
        /// </summary>
        public static string E721 {
            get {
                return ResourceManager.GetString("E721", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（パス情報取得エラ-）。
        /// </summary>
        public static string E726 {
            get {
                return ResourceManager.GetString("E726", resourceCulture);
            }
        }

        /// <summary>
        ///処理を表示します（確認用）。
        /// </summary>
        public static string E727 {
            get {
                return ResourceManager.GetString("E727", resourceCulture);
            }
        }

        /// <summary>
        ///処理を表示します（確認用）。
        /// </summary>
        public static string E728 {
            get {
                return ResourceManager.GetString("E728", resourceCulture);
            }
        }

        /// <summary>
        ///処理を表示します（確認用）。
        /// </summary>
        public static string E729 {
            get {
                return ResourceManager.GetString("E729", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（イメージ作成エラ--）。
        /// </summary>
        public static string E750 {
            get {
                return ResourceManager.GetString("E750", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（イメージ表示エラ--）。
        /// </summary>
        public static string E751 {
            get {
                return ResourceManager.GetString("E751", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（画像サイズが合わない）。
        /// </summary>
        public static string E752 {
            get {
                return ResourceManager.GetString("E752", resourceCulture);
            }
        }

        /// <summary>
        ///処理を表示します（見本画像作成処理《デバッグ用処理》）。
        /// </summary>
        public static string E760 {
            get {
                return ResourceManager.GetString("E760", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（見本画像ファイルの永続化エラ-）。
        /// </summary>
        public static string E770 {
            get {
                return ResourceManager.GetString("E770", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（見本画像ファイルの読込エラ-）。
        /// </summary>
        public static string E775 {
            get {
                return ResourceManager.GetString("E775", resourceCulture);
            }
        }

        /// <summary>
        ///メッセージコードを表示します（見本画像ファイル）。
        /// </summary>
        public static string E780 {
            get {
                return ResourceManager.GetString("E780", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（見本画像ファイル存在チェック）。
        /// </summary>
        public static string E781 {
            get {
                return ResourceManager.GetString("E781", resourceCulture);
            }
        }

        /// <summary>
        ///エラーメッセージを表示します（見本画像ファイル削除エラ-）。
        /// </summary>
        public static string E782 {
            get {
                return ResourceManager.GetString("E782", resourceCulture);
            }
        }

        /// <summary>
        ///メッセージコードを表示します（文言なし）。
        /// </summary>
        public static string E783 {
            get {
                return ResourceManager.GetString("E783", resourceCulture);
            }
        }

        /// <summary>
        ///メッセージコードを表示します（文言なし）。
        /// </summary>
        public static string E790 {
            get {
                return ResourceManager.GetString("E790", resourceCulture);
            }
        }

        /// <summary>
        ///「線貫通」 のフォーマットロケリソース
        /// </summary>
        public static string EdgeName {
            get {
                return ResourceManager.GetString("EdgeName", resourceCulture);
            }
        }

        /// <summary>
        ///「補正範囲(カテゴリ)」 のフォーマットロケリソース
        /// </summary>
        public static string EdgePowerCorrectionCat {
            get {
                return ResourceManager.GetString("EdgePowerCorrectionCat", resourceCulture);
            }
        }

        /// <summary>
        ///「補正範囲(上限)」 のフォーマットロケリソース
        /// </summary>
        public static string EdgePowerCorrectionMax {
            get {
                return ResourceManager.GetString("EdgePowerCorrectionMax", resourceCulture);
            }
        }

        /// <summary>
        ///「補正範囲(下限)」 のフォーマットロケリソース
        /// </summary>
        public static string EdgePowerCorrectionMin {
            get {
                return ResourceManager.GetString("EdgePowerCorrectionMin", resourceCulture);
            }
        }

        /// <summary>
        ///「変更」 のフォーマットロケリソース
        /// </summary>
        public static string Edit {
            get {
                return ResourceManager.GetString("Edit", resourceCulture);
            }
        }

        /// <summary>
        ///「有効無効」 のフォーマットロケリソース
        /// </summary>
        public static string EnabledName {
            get {
                return ResourceManager.GetString("EnabledName", resourceCulture);
            }
        }

        /// <summary>
        ///「パルス定数(μm)」 のフォーマットロケリソース
        /// </summary>
        public static string EncoderPulseName {
            get {
                return ResourceManager.GetString("EncoderPulseName", resourceCulture);
            }
        }

        /// <summary>
        ///「自動」 のフォーマットロケリソース
        /// </summary>
        public static string EncoderSignalAuto {
            get {
                return ResourceManager.GetString("EncoderSignalAuto", resourceCulture);
            }
        }

        /// <summary>
        ///「配線結合」 のフォーマットロケリソース
        /// </summary>
        public static string EncoderSignalExternal {
            get {
                return ResourceManager.GetString("EncoderSignalExternal", resourceCulture);
            }
        }

        /// <summary>
        ///「プログラマブル結合」 のフォーマットロケリソース
        /// </summary>
        public static string EncoderSignalInternal {
            get {
                return ResourceManager.GetString("EncoderSignalInternal", resourceCulture);
            }
        }

        /// <summary>
        ///「エンコードパルス取得形式」 のフォーマットロケリソース
        /// </summary>
        public static string EncoderSignalName {
            get {
                return ResourceManager.GetString("EncoderSignalName", resourceCulture);
            }
        }

        /// <summary>
        ///「終了列」 のフォーマットロケリソース
        /// </summary>
        public static string EndColName {
            get {
                return ResourceManager.GetString("EndColName", resourceCulture);
            }
        }

        /// <summary>
        ///「エンドポイント間の距離(μm)」 のフォーマットロケリソース
        /// </summary>
        public static string EndPointName {
            get {
                return ResourceManager.GetString("EndPointName", resourceCulture);
            }
        }

        /// <summary>
        ///「終了行」 のフォーマットロケリソース
        /// </summary>
        public static string EndRowName {
            get {
                return ResourceManager.GetString("EndRowName", resourceCulture);
            }
        }

        /// <summary>
        ///「加工装置設定値ＩＤ(SystemTop)」 のフォーマットロケリソース
        /// </summary>
        public static string EnvironmentOptionSettingName {
            get {
                return ResourceManager.GetString("EnvironmentOptionSettingName", resourceCulture);
            }
        }

        /// <summary>
        ///「環境設定ＩＤ(サーバ用Top)」 のフォーマットロケリソース
        /// </summary>
        public static string EnvironmentSetName {
            get {
                return ResourceManager.GetString("EnvironmentSetName", resourceCulture);
            }
        }

        /// <summary>
        ///「加工装置共通設定値ＩＤ(SystemTop)」 のフォーマットロケリソース
        /// </summary>
        public static string EnvironmentSysOffsetSettingName {
            get {
                return ResourceManager.GetString("EnvironmentSysOffsetSettingName", resourceCulture);
            }
        }

        /// <summary>
        ///「エラーメッセージ表示部テキスト表示色」 のフォーマットロケリソース
        /// </summary>
        public static string ErrorMessageForegroundColorName {
            get {
                return ResourceManager.GetString("ErrorMessageForegroundColorName", resourceCulture);
            }
        }

        /// <summary>
        ///「次回ワーク寸法測定での測定完了時間を予想して表示するテキストの色」 のフォーマットロケリソース
        /// </summary>
        public static string EstimatedMarkingTimeForegroundColorName {
            get {
                return ResourceManager.GetString("EstimatedMarkingTimeForegroundColorName", resourceCulture);
            }
        }

        /// <summary>
        ///「ポート番号」 のフォーマットロケリソース
        /// </summary>
        public static string EthernetPortName {
            get {
                return ResourceManager.GetString("EthernetPortName", resourceCulture);
            }
        }

        /// <summary>
        ///「ＩＰアドレス」 のフォーマットロケリソース
        /// </summary>
        public static string EthernetSettingName {
            get {
                return ResourceManager.GetString("EthernetSettingName", resourceCulture);
            }
        }

        /// <summary>
        ///「データ表示行数」 のフォーマットロケリソース
        /// </summary>
        public static string ExpandRowIntervalName {
            get {
                return ResourceManager.GetString("ExpandRowIntervalName", resourceCulture);
            }
        }

        /// <summary>
        ///「割付文字間隔(μm)」 のフォーマットロケリソース
        /// </summary>
        public static string ExpandTextIntervalName {
            get {
                return ResourceManager.GetString("ExpandTextIntervalName", resourceCulture);
            }
        }

        /// <summary>
        ///「期限なし」 のフォーマットロケリソース
        /// </summary>
        public static string ExpiryNo {
            get {
                return ResourceManager.GetString("ExpiryNo", resourceCulture);
            }
        }

        /// <summary>
        ///「説明」 のフォーマットロケリソース
        /// </summary>
        public static string Explanation {
            get {
                return ResourceManager.GetString("Explanation", resourceCulture);
            }
        }

        /// <summary>
        ///「外部ｵﾌｾｯﾄ(θ)」 のフォーマットロケリソース
        /// </summary>
        public static string ExternalOffsetThetaName {
            get {
                return ResourceManager.GetString("ExternalOffsetThetaName", resourceCulture);
            }
        }

        /// <summary>
        ///「外部ｵﾌｾｯﾄ(X)」 のフォーマットロケリソース
        /// </summary>
        public static string ExternalOffsetXName {
            get {
                return ResourceManager.GetString("ExternalOffsetXName", resourceCulture);
            }
        }

        /// <summary>
        ///「外部ｵﾌｾｯﾄ(Y)」 のフォーマットロケリソース
        /// </summary>
        public static string ExternalOffsetYName {
            get {
                return ResourceManager.GetString("ExternalOffsetYName", resourceCulture);
            }
        }

        /// <summary>
        ///「外部ｵﾌｾｯﾄ(Z)」 のフォーマットロケリソース
        /// </summary>
        public static string ExternalOffsetZName {
            get {
                return ResourceManager.GetString("ExternalOffsetZName", resourceCulture);
            }
        }

        /// <summary>
        ///「ｵﾌｾｯﾄヘッド10」 のフォーマットロケリソース
        /// </summary>
        public static string ExternOffsetLow10Name {
            get {
                return ResourceManager.GetString("ExternOffsetLow10Name", resourceCulture);
            }
        }

        /// <summary>
        ///「小ﾍｯﾄﾞ４」 のフォーマットロケリソース
        /// </summary>
        public static string ExternOffsetLow4Name {
            get {
                return ResourceManager.GetString("ExternOffsetLow4Name", resourceCulture);
            }
        }

        /// <summary>
        ///「ｵﾌｾｯﾄヘッド8」 のフォーマットロケリソース
        /// </summary>
        public static string ExternOffsetLow8Name {
            get {
                return ResourceManager.GetString("ExternOffsetLow8Name", resourceCulture);
            }
        }

        /// <summary>
        ///「通信形式」 のフォーマットロケリソース
        /// </summary>
        public static string ExternOffsetName {
            get {
                return ResourceManager.GetString("ExternOffsetName", resourceCulture);
            }
        }

        /// <summary>
        ///「使用しない」 のフォーマットロケリソース
        /// </summary>
        public static string ExternOffsetNotUsedName {
            get {
                return ResourceManager.GetString("ExternOffsetNotUsedName", resourceCulture);
            }
        }

        /// <summary>
        ///「シリアル通信」 のフォーマットロケリソース
        /// </summary>
        public static string ExternOffsetSerialName {
            get {
                return ResourceManager.GetString("ExternOffsetSerialName", resourceCulture);
            }
        }

        /// <summary>
        ///「通信形式設定値ＩＤ(SystemTop)」 のフォーマットロケリソース
        /// </summary>
        public static string ExternOffsetSetName {
            get {
                return ResourceManager.GetString("ExternOffsetSetName", resourceCulture);
            }
        }

        /// <summary>
        ///「通信形式設定値ＩＤ(SystemTop)」 のフォーマットロケリソース
        /// </summary>
        public static string ExternOffsetSettingsName {
            get {
                return ResourceManager.GetString("ExternOffsetSettingsName", resourceCulture);
            }
        }

        /// <summary>
        ///「制御装置_致命的なエラー状態の有無」 のフォーマットロケリソース
        /// </summary>
        public static string FatalErrorName {
            get {
                return ResourceManager.GetString("FatalErrorName", resourceCulture);
            }
        }

        /// <summary>
        ///「形線種類(カテゴリ)」 のフォーマットロケリソース
        /// </summary>
        public static string FigureBaseCat {
            get {
                return ResourceManager.GetString("FigureBaseCat", resourceCulture);
            }
        }

        /// <summary>
        ///「破線の長さ(μm)」 のフォーマットロケリソース
        /// </summary>
        public static string FigureBrokenLengthName {
            get {
                return ResourceManager.GetString("FigureBrokenLengthName", resourceCulture);
            }
        }

        /// <summary>
        ///「破線」 のフォーマットロケリソース
        /// </summary>
        public static string FigureBrokenLineName {
            get {
                return ResourceManager.GetString("FigureBrokenLineName", resourceCulture);
            }
        }

        /// <summary>
        ///「図面表示情報(カテゴリ)」 のフォーマットロケリソース
        /// </summary>
        public static string FigureDrawInfoCat {
            get {
                return ResourceManager.GetString("FigureDrawInfoCat", resourceCulture);
            }
        }

        /// <summary>
        ///「線種類(カテゴリ)」 のフォーマットロケリソース
        /// </summary>
        public static string FigureLineCat {
            get {
                return ResourceManager.GetString("FigureLineCat", resourceCulture);
            }
        }

        /// <summary>
        ///「形線長さ(μm)」 のフォーマットロケリソース
        /// </summary>
        public static string FigureLineLengthName {
            get {
                return ResourceManager.GetString("FigureLineLengthName", resourceCulture);
            }
        }

        /// <summary>
        ///「図形種類」 のフォーマットロケリソース
        /// </summary>
        public static string FigureTypeName {
            get {
                return ResourceManager.GetString("FigureTypeName", resourceCulture);
            }
        }

        /// <summary>
        ///「点」 のフォーマットロケリソース
        /// </summary>
        public static string FigureTypePointName {
            get {
                return ResourceManager.GetString("FigureTypePointName", resourceCulture);
            }
        }

        /// <summary>
        ///「直線」 のフォーマットロケリソース
        /// </summary>
        public static string FigureTypeStraightLineName {
            get {
                return ResourceManager.GetString("FigureTypeStraightLineName", resourceCulture);
            }
        }
    }
}
