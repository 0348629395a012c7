/*
 * Builds an in-memory lookup of UI strings for a single language from a tab-separated table held
 * as a constant, then serves lookups from it. The constructor reads the device language once and
 * splits the table into rows and fields. For each row it keeps only the key field and the field
 * whose position equals that language's numeric value. Get returns the stored text with <br> tags
 * turned into newlines, and falls back to the key itself when nothing matches. Contains reports
 * whether a key exists. No method changes the map after construction, so the chosen language stays
 * fixed for the object's lifetime.
 */
using UnityEngine;
using System.Collections.Generic;
using DataStorage;
using Sisters;

namespace DataStorageImplements
{
	/// <summary>
	/// Implements IUIDicMapping from a table that is a constant in this class, so building and
	/// querying it needs no file or network access here.
	/// </summary>
	public class UIDicMappingBuildin : IUIDicMapping
	{
		/// <summary>
		/// Rows are separated by \n and fields by \t. The first field is the lookup key and the
		/// next four are translations, in the column order given by the header row. The constructor
		/// picks fields purely by position, so adding a language means appending a column to every
		/// row in the same order. A key must appear only once, or Add in the constructor throws.
		/// Text may contain &lt;br&gt;, which Get turns into a newline, plus other bracketed tags
		/// and {0} placeholders, which Get leaves in place. The string ends with \n, which produces
		/// an empty final line when split.
		/// </summary>
		private const string tsv = 
"KEY\ten\tja\tzht\tko\n" +
"ERROR_DIALOG_ERROR_CODE\tError Code \tERROR No.\tERROR No.\tERROR No.\n" +
"ERROR_DIALOG_DATA_DOWNLOAD_DES\tPartial download failed. Please try again with a better network connection.\t一部のダウンロードが失敗しました。通信環境のいい所で再度プレイして下さい。\t部份的資料下載失敗。請至訊號良好的環境中再次進行遊戲。\t다운로드에 실패했습니다. 전파가 잘 닿는 곳에서 다시 시도해 주십시오.\n" +
"START_UP_COPYRIGHT\t\u00A9 2015 Example Corporation. All Rights Reserved. Example and Age of Empires name and logo are trademarks of the Example group of companies.<br>\u00A9 2015 Example and Sample Studio Pte. Ltd. All rights reserved.\t\u00A9 2015 Example Corporation. All Rights Reserved. Example and Age of Empires name and logo are trademarks of the Example group of companies.<br>\u00A9 2015 Example and Sample Studio Pte. Ltd. All rights reserved.\t\u00A9 2015 Example Corporation. All Rights Reserved. Example and Age of Empires name and logo are trademarks of the Example group of companies.<br>\u00A9 2015 Example and Sample Studio Pte. Ltd. All rights reserved.\t\u00A9 2015 Example Corporation. All Rights Reserved. Example and Age of Empires name and logo are trademarks of the Example group of companies.<br>\u00A9 2015 Example and Sample Studio Pte. Ltd. All rights reserved.\n" +
"START_UP_CACHE\tClear Cache\tキャッシュクリア\t清除暫存資料\t캐시 클리어\n" +
"START_UP_CACHE_CONFIRM\tDelete all downloaded data?<br>[c][ff0000]Game progress will not be lost.[-][/c]\tダウンロードしたデータをすべて削除しますか？<br>[c][ff0000]※プレイデータは削除されません。[-][/c]\t要刪除已下載的遊戲資料嗎？<br><br>※無法刪除玩家資料。\t다운로드한 데이터를 전부 삭제하시겠습니까?<br>[c][ff0000]※플레이 기록은 삭제되지 않습니다.[-][/c]\n" +
"START_UP_CACHE_COMPLETE\tAll downloaded data deleted.<br>Returning to the title screen.\tすべてのデータを削除しました。<br>タイトルに戻ります。\t已清除所有資料。即將回到標題畫面。\t모든 데이터를 삭제했습니다.<br>타이틀로 돌아갑니다.\n" +
"START_UP_CACHE_COMPLETE_OK\tOK\tOK\t確定\tOK\n" +
"START_UP_CACHE_CONFIRM_OK\tOK\tOK\t確定\tOK\n" +
"START_UP_CACHE_CONFIRM_NO\tCancel\tキャンセル\t取消\t취소\n" +
"CUSTOMER_SUPPORT_MAIL_ADDRESS\tsupport-en@game-support.example\tsupport-jp@game-support.example\tsupport-zht@game-support.example\tsupport-ko@game-support.example\n" +
"CUSTOMER_SUPPORT_MAIL_CAUTION\t<br>Notes<br>Do not change or delete Titles or the system information listed below.<br>No support will be provided if deleted or modified.\t------------------------------------------------<br>注意<br>題名及び、以下に記載されているシステム情報は変更、削除を行わないで下さい。<br>削除、変更が行われた場合はサポートの対象外となります。\t<br>注意<br>題目及以下記載的系統情報，不要進行變更、刪除。<br>若進行了刪除、變更就無法成為客服對象。\t-------------------------------------<br>주의<br>제목 및 이하 기재된 시스템 정보는 변경 및 제거하지 않도록 해 주십시오.<br>제거나 변경이 이루어진 경우에는 지원 대상에서 제외됩니다.\n" +
"HELP_INQUIRY_NOTICE_DIALOG_DES\tWhen making an inquiry - <br>Please check the FAQ first. The answer to your question might already be there.\tメールでお問い合わせの注意点<br>FAQを事前にご確認頂ければ、問題は解決する可能性があります。\t在您使用郵件詢問前，<br>事先確認FAQ有可能快速解決您的問題。\t메일 문의의 주의점<br>FAQ를 사전에 확인하시면 문제가 해결 될 가능성이 있습니다.\n" +
"HELP_INQUIRY_NOTICE_DIALOG_OK\tOK\tOK\t確定\tOK\n" +
"HELP_INQUIRY_NOTICE_DIALOG_NO\tCancel\tキャンセル\t取消\t취소\n" +
"HELP_INQUIRY_MAIN_TITLE\tSupport\tお問い合わせ\t聯絡我們\t문의\n" +
"HELP_INQUIRY_TYPE_CHANGE_BTN\tSelect\t変更\t變更\t변경\n" +
"HELP_INQUIRY_TYPE_SELECT_DES\tPlease select your inquiry type.\tお問い合わせの種類を選択してください。\t請選擇諮詢類型。\t문의하실 내용의 종류를 선택해 주세요.\n" +
"HELP_INQUIRY_TYPE_SELECT_OK\tOK\tOK\t確定\tOK\n" +
"HELP_INQUIRY_TYPE_SELECT_NO\tCancel\tキャンセル\t取消\t취소\n" +
"HELP_INQUIRY_LIST_MEIL_1\tReporting an issue\t不具合など\t故障回報\t버그\n" +
"HELP_INQUIRY_LIST_MEIL_2\tRegarding in-app purchases\t課金に関して\t付費問題\t과금에 대해서\n" +
"HELP_INQUIRY_LIST_MEIL_3\tSuggestions\tご意見、ご要望\t意見，要求\t의견 / 요청\n" +
"HELP_INQUIRY_LIST_MEIL_4\tRegarding account suspension\tBANに関して\t關於BAN\tBAN에 대해서\n" +
"HELP_INQUIRY_LIST_MEIL_5\tOthers\tその他\t其他\t그 외\n" +
"HELP_INQUIRY_NOTICE_INSIDE_DES\tPlease give as much detail as possible.\t通信環境（3G、LTE、WiFi）、発生した場所、発生した事象の詳細を記載して下さい。<br>\t請詳細記載通信環境（3G、LTE、WiFi），發生場所，發生的詳細狀況。<br>\t통신 망(3G / LTE / WiFi)이나 발생 장소 발생 현상을 상세히 작성해 주세요.\n" +
"HELP_INQUIRY_NOTICE_OUTSIDE_DES\tNOTE - Your email software will open.\t［注意点］外部メーラーが起動します。\t注意事項<br>外部郵件程序啟動。\t[주의] 외부 메일 어플이 열립니다.\n" +
"HELP_INQUIRY_SEND_BTN\tSubmit\tメール\t寄出\t메일 송신\n" +
"MAINTENANCE_BAN\tRestricted Access\t利用制限中\t利用限制中\t이용 제한 중\n" +
"MAINTENANCE_MAIN_DESCRIPTION_LINK_BUTTON\tOfficial Site\tOfficial Site\t官方網站\t공식사이트\n" +
"MAINTENANCE_NOTICE_TITLE\tMaintenance Notification\tメンテナンス案内\t維護通知\t점검 안내\n" +
"MAINTENANCE_TIME_USER_LOCALE\tExpected to End: {0} Local Time\t終了予定時刻：{0} 端末時間\t完成預定時間：{0} 終端時間\t종료 예정 시각: {0} (현지 시각)\n" +
"MAINTENANCE_TIME_UTC\tExpected to End: {0} UTC\t終了予定時刻：{0} UTC\t完成預定時間：{0} UTC\t종료 예정 시각: {0} (UTC)\n" +
"UPDATE_APPLE_LINK_APPSTORE\tApp Store\tApp Store\tApp Store\tApp Store\n" +
"UPDATE_GOOGLE_LINK_GOOGLEPLAY\tGoogle Play\tGoogle Play\tGoogle Play\tGoogle Play\n" +
"UPDATE_APPLE_HEADLINE\tA new update is available.\t新しいバージョンがあります。\t有最新版本的遊戲軟體。\t새로운 업데이트가 있습니다.\n" +
"UPDATE_APPLE_DESCRIPTION\tPlease update your game by downloading the latest version from the App Store.\tApp Storeから最新のバージョンをダウンロードして、アップデートしてください。\t請從App Store下載或更新至最新遊戲版本。\tApp Store에서 최신 버전으로 업데이트 해주세요.\n" +
"UPDATE_GOOGLE_HEADLINE\tA new update is available.\t新しいバージョンがあります。\t有最新版本的遊戲軟體。\t새로운 업데이트가 있습니다.\n" +
"UPDATE_GOOGLE_DESCRIPTION\tPlease update your game by downloading the latest version from Google Play.\tGoogle Playから最新のバージョンをダウンロードして、アップデートしてください。\t請從Google Play下載或更新至最新遊戲版本。\tGoogle Play에서 최신 버전으로 업데이트 해주세요.\n" +
"START_UP_MOVIE\tMovie\tMovie\tMovie\t오프닝\n" +
"START_UP_MOVIE_CONFIRM\tPlay the opening cinematic?\tオープニングムービーを再生しますか？\t確定要再播放一次開頭影片嗎?\t오프닝 영상을 보시겠습니까?\n" +
"START_UP_MOVIE_OK\tOK\tOK\t確定\tOK\n" +
"START_UP_MOVIE_CANCEL\tCancel\tキャンセル\t取消\t취소\n" +
"START_UP_GRAPHIC\tGraphics\tグラフィック設定\t圖形設定\t그래픽 설정\n" +
"OPTION_GRAPHIC_TITLE\tGraphics\tグラフィック設定\t圖形設定\t그래픽 설정\n" +
"OPTION_GRAPHIC_DIALOG\tChange the quality of the game graphics.<br>If the app seem sluggish, set this to OFF.\tグラフィックを標準表示にします。<br>アプリケーションの動作が重くなる場合はこちらの設定をOFFにして下さい。\t將使用標準圖形模式。<br>如果app速度因此變慢的話，請使用OFF將此模式關閉。\t그래픽을 표준상태로 설정합니다.<br>게임이 정상적으로 동작하지 않을 경우에는 OFF로 해주세요.\n" +
"OPTION_GRAPHIC_OK\tOK\tOK\t確定\tOK\n" +
"START_UP_NOT_DOWNLOAD\tNot enough memory space to download the app.<br>Please free up more than 1GB of memory.\t容量が不足しているので、ダウンロードができません。<br>約1GB以上の容量を空けてから再度お試し下さい。\t空間容量不足無法，無法進行下載。<br>請空出1GB以上的容量後再嘗試下載。\t저장 공간이 부족하여 다운로드에 실패했습니다.<br>약 1GB 이상의 공간을 확보해 다시 시도해 주십시오.\n" +
"START_UP_NOT_DOWNLOAD_OK\tOK\tOK\t確定\tOK\n" +
"OPTION_GRAPHIC_TEXT\tStandard Mode\t標準表示モード\t標準圖形模式\t표준 표시 모드\n" +
"OPTION_HIGH_QUALITY\tSwitching the game graphics to Standard Mode.<br>If the app seem sluggish, set the graphics to Light Mode.\t標準表示モードに切り替えます。<br>挙動が重いなどの問題がある場合は、軽量表示モードに再度変更を行って下さい。\t將切換到標準模式。<br>如果app速度因此變慢的話，請切換回簡單模式。\t표준 모드로 변경합니다.<br>게임이 정상적으로 움직이지 않을 때는 경량 모드로 다시 변경해 주세요.\n" +
"OPTION_HIGH_QUALITY_OK\tReload\tリロード\t重新載入\t리로드\n" +
"OPTION_HIGH_QUALITY_NO\tCancel\tキャンセル\t取消\t취소\n" +
"OPTION_LOW_QUALITY\tSwitching the game graphics to Light Mode.<br>You can switch back to Standard Mode at any time.\t軽量表示モードに切り替えます。<br>再び戻したい場合は、標準表示モードに再度変更を行って下さい。\t將切換到簡單模式。<br>如果想要回復到現在的模式，請再次切換回標準模式。\t경량 모드로 변경합니다.<br>표준 모드로는 언제든지 다시 변경할 수 있습니다.\n" +
"OPTION_LOW_QUALITY_OK\tReload\tリロード\t重新載入\t리로드\n" +
"OPTION_LOW_QUALITY_NO\tCancel\tキャンセル\t取消\t취소\n" +
"ERROR_DIALOG_INVALID_MASTERDATA_DES\tMaster data needs to be updated.\tマスターデータの更新が必要です。\t須更新主遊戲數據。\t마스터 데이터 갱신이 필요합니다.\n" +
"ERROR_DIALOG_INVALID_AUTH_COUNT_DES\tError\tエラーが発生しました。\t發生異常。\t에러가 발생했습니다.\n" +
"ERROR_DIALOG_INVALID_TOKEN_DES\tLogged in from another device, or the connection is lost. Restarting the game.\t別の端末でログインされたか、または接続が切れました。再起動します。\t在其它的裝置中被登入或是連線中斷。將重新啟動遊戲。\t다른 단말에서 로그인하였거나, 토큰이 무효화 되었습니다. 재기동 해주십시오.\n" +
"ERROR_DIALOG_BAD_REQUEST_DES\tUnexpected error has occured. Please contact Customer Support.\t予期しないエラーが発生しました。カスタマーサポートまでお問い合わせ下さい。\t發生未知異常。請聯繫客服。\t예기치 못한 에러가 발생했습니다. 고객센터로 문의 부탁드립니다.\n" +
"ERROR_DIALOG_TIME_OUT_DES\tConnection timed out. Please try again with a better network connection.\t接続がタイムアウトしました。通信環境のいい所で再度プレイして下さい。\t連線時間超時。請至訊號良好的環境中再次進行遊戲。\t접속이 타임아웃되었습니다. 전파가 잘 닿는 곳에서 다시 시도해 주십시오.\n" +
"ERROR_DIALOG_CONNECT_DES\tConnection lost. Please try again with a better network connection.\t接続が切れました。通信環境のいい所で再度プレイして下さい。\t連線中斷。請至訊號良好的環境中再次進行遊戲。\t접속이 끊어졌습니다. 전파가 잘 닿는 곳에서 다시 시도해 주십시오.\n" +
"ERROR_DIALOG_CALCULATION_PROCESS_DES\tError\tエラーが発生しました。\t發生異常。\t에러가 발생했습니다.\n" +
"ERROR_UNKNOWN_RELOAD\tAn error occurred. Please restart the game.\tエラーが発生した為、再起動します。\t發生錯誤，即將重新啟動。\t에러가 발생하여, 재시작합니다.\n" +
"ERROR_UNKNOWN_RELOAD_RELOAD\tReboot\t再起動\t重新啟動app\t재시작\n" +
"COMMON_BACK_KEY_TEXT\tThe Back button can't be used.\tバックボタンは使用できません。\t無法使用返回鍵。\t백 버튼은 사용할 수 없습니다.\n" +
"COMMON_BACK_KEY_TEXT_OK\tOK\tOK\t確定\tOK\n" +
"OPTION_GRAPHIC_SELECT_TITLE\tGraphics\tグラフィック設定\t圖形設定\t그래픽 설정\n" +
"OPTION_GRAPHIC_HIGHQUALITY\t[c][6a5646]HIGH QUALITY[/c] - Highest graphical setting.<br>Adds shadows, mist, and better terrain<br>for city and battlefields.\t[c][6a5646][プレミアム][/c]\u3000画質を優先する設定です。<br>都市やバトルの画面では影や霧が表示されます。<br>また、地形の画質がスタンダードより高くなります。\t[c][6a5646][高階][/c]\u3000以畫質為優先的設定。<br>城市或戰鬥畫面會顯示陰影或霧氣。<br>地形的畫質高於標準設定。\t[c][6a5646][프리미엄][/c] 화질을 우선시하는 설정입니다.<br>도시 및 대전 화면에서 그림자와 안개가 표시됩니다.<br>또한, 스탠다드 설정보다 지형이 선명합니다.\n" +
"OPTION_GRAPHIC_NORMALQUALITY\t[c][6a5646]STANDARD[/c] - Regular graphical setting.<br>No shadows or mist. True number of soldiers<br>are shown during battles.\t[c][6a5646][スタンダード][/c]\u3000標準的な設定です。<br>都市やバトルの画面では影や霧が表示されません。<br>バトル中の兵士数は正確に表示されます。\t[c][6a5646][標準][/c]\u3000標準設定。<br>城市或戰鬥畫面不會顯示陰影或霧氣。<br>戰鬥中顯示實際的士兵數量。\t[c][6a5646][스탠다드][/c] 표준 설정입니다.<br>도시 및 대전 화면에서 그림자와 안개가 표시되지 않습니다.<br>대전 중의 병사 수가 정확하게 표시됩니다.\n" +
"OPTION_GRAPHIC_LOWQUALITY\t[c][6a5646]SIMPLE[/c] - Lightest graphical setting.<br>Less number of soldiers are<br>shown during battles (only graphically).\t[c][6a5646][シンプル][/c]\u3000動作の軽さを優先する設定です。<br>バトル中の兵士が実際より少なく表示されます。<br>（変化するのは表示数のみで、実際の兵士数は他の設定と変わりません。）\t[c][6a5646][簡易][/c]\u3000以動作順暢為優先的設定。<br>戰鬥中顯示的士兵數量少於實際人數。<br>（變化的只有顯示數字，實際的士兵人數與其他設定不受影響。）\t[c][6a5646][심플][/c] 앱의 동작 속도를 우선시하는 설정입니다.<br>대전 중의 병사가 실제 수보다 적게 표시됩니다.<br>(표시 숫자가 다를 뿐, 실제 병사 수는 다른 설정과 같습니다.)\n" +
"OPTION_GRAPHIC_RESTART_CONFIRM\tGame will restart after the change\t変更後に再起動されます\t變更後遊戲將重新啟動\t변경 후, 재시작합니다.\n" +
"OPTION_GRAPHIC_SELECT_OK\tOK\tOK\t確定\tOK\n" +
"OPTION_GRAPHIC_DIALOG_HIGHQUALITY_SELECT\tChanging the graphical setting to High Quality.<br>If the game seems to be sluggish, try the Standard or Simple setting.<br>Game will restart after the change.\tグラフィック設定をプレミアムに切り替えます。<br>アプリケーションの動作が重い場合は、スタンダードかシンプルに変更してください。<br>変更後に再起動されます。\t顯示切換成高階設定。<br>應用程式動作不順暢時，建議您變更為標準或簡易設定。<br>變更後遊戲將重新啟動。\t그래픽 설정을 프리미엄으로 변경합니다.<br>앱의 속도가 느릴 경우, 그래픽 설정을 스탠다드나 심플로 변경해 주십시오.<br>변경 후, 재시작합니다.\n" +
"OPTION_GRAPHIC_DIALOG_NORMALQUALITY_SELECT\tChanging the graphical setting to Standard.<br>If the game seems to be sluggish, try the Simple setting.<br>Game will restart after the change.\tグラフィック設定をスタンダードに切り替えます。<br>アプリケーションの動作が重い場合は、シンプルに変更してください。<br>変更後に再起動されます。\t顯示切換成標準設定。<br>應用程式動作不順暢時，建議您變更為簡易設定。<br>變更後遊戲將重新啟動。\t그래픽 설정을 스탠다드로 변경합니다.<br>앱의 속도가 느릴 경우, 설정을 심플로 변경해 주십시오.<br>변경 후, 재시작합니다.\n" +
"OPTION_GRAPHIC_DIALOG_LOWQUALITY_SELECT\tChanging the graphical setting to Simple.<br>Game will restart after the change.\tグラフィック設定をシンプルに切り替えます。<br>変更後に再起動されます。\t顯示切換成簡易設定。<br>變更後遊戲將重新啟動。\t그래픽 설정을 심플로 변경합니다.<br>변경 후, 재시작합니다.\n" +
"OPTION_GRAPHIC_DIALOG_HIGHQUALITY_SELECT_NO\tCancel\tキャンセル\t取消\t취소\n" +
"OPTION_GRAPHIC_DIALOG_NORMALQUALITY_SELECT_NO\tCancel\tキャンセル\t取消\t취소\n" +
"OPTION_GRAPHIC_DIALOG_LOWQUALITY_SELECT_NO\tCancel\tキャンセル\t取消\t취소\n" +
"OPTION_GRAPHIC_DIALOG_HIGHQUALITY_SELECT_OK\tOK\tOK\t確定\tOK\n" +
"OPTION_GRAPHIC_DIALOG_NORMALQUALITY_SELECT_OK\tOK\tOK\t確定\tOK\n" +
"OPTION_GRAPHIC_DIALOG_LOWQUALITY_SELECT_OK\tOK\tOK\t確定\tOK\n" +
"START_UP_GAME_RELOAD_CONFIRM\tGame will restart.\tゲームを再起動します。\t即將重啟遊戲。\t게임을 재시작합니다.\n" +
"START_UP_GAME_RELOAD_OK\tOK\tOK\t確定\tOK\n" +
"CUSTOMER_SUPPORT_SYNC_MAIL_ADDRESS\tsupport-en@game-support.example\tsupport-jp@game-support.example\tsupport-zht@game-support.example\tsupport-ko@game-support.example\n" +
"HELP_INQUIRY_LIST_MEIL_6\tRegarding Vanquish Battle\tオンライン対戦に関して\t關於在線對戰\t실시간 대전에 대하여\n" +
"COMMON_CLOSE\tClose\t閉じる\t關閉\t닫기\n" +
"ERROR_DIALOG_ILLEGAL_ENV\tYou cannot play in this environment\tこの環境では起動できません\t無法在此系統環境中啟動\t이 시스템에서는 플레이할 수 없습니다.\n" +
"ERROR_DIALOG_EMULATOR_ENV\tThe game can't be played on emulated environments. Please contact support if you are experiencing difficulties playing the game.\tエミュレーターなどの環境ではプレイすることができません。お心当たりがない場合はユーザーサポートまでお問い合わせください。\t本遊戲無法在安卓模擬器等環境下運行。如果您對此問題沒有任何頭緒，請聯繫客服獲得更多幫助。\t에뮬레이터 등의 환경에서는 플레이할 수 없습니다. 정상적인 환경인 경우에는 고객센터로 문의 바랍니다.\n" +
"ERROR_DIALOG_OTHER_PROCESS_ATTACHED\tIllegal access detected. Please contact support if you are experiencing difficulties playing the game.\tアプリへの不正なアクセスを検出しました。お心当たりがない場合はユーザーサポートまでお問い合わせください。\t遊戲監測到了異常訪問。如果您對此問題沒有任何頭緒，請聯繫客服獲得更多幫助。\t어플에 대한 부정한 액서스가 검출되었습니다. 정상적인 환경인 경우에는 고객센터로 문의 바랍니다.\n" +
"ERROR_DIALOG_ENV_DEVELOPER_MODE\tThe game can't be played with USB debugging enabled. Please turn off \"USB debugging\" and \"Developer options\" on your device first, then reboot the app. Please contact support if you are experiencing difficulties playing the game.\tUSBデバッグをONにした状態でアプリケーションを利用することはできません。USBデバッグの項目と開発者オプションの項目をOFFにし、アプリケーションを再起動してください。問題が解決しない場合は、ユーザーサポートへお問い合わせください。\t本遊戲無法在USB偵錯模式下運行。請嘗試將USB偵錯模式以及開發人員選項都關閉後，重新啟動遊戲。如果問題仍無法解決，請聯繫客服獲得更多幫助。\t개발자 옵션의 USB디버그를 켠 상태에서는 플레이 할 수 없습니다. 해당 항목을 끈 상태에서 플레이해주시길 바랍니다. 문제가 해결되지 않는 경우에는 고객센터로 문의 바랍니다.\n" +
"NETWORK_CONNECTION_FAIL_DES\tConnection lost.<br>Please Retry or Restart.\t通信が切断されました。<br>リトライもしくは再起動をお選びください。\t通訊連接中斷。<br>請嘗試重新連接或者直接重啟遊戲。\t접속이 끊어졌습니다.<br>재시도 또는 재기동을 선택해주세요.\n" +
"NETWORK_CONNECTION_FAIL_REBOOT\tRestart\t再起動\t重新啟動\t재시작\n" +
"NETWORK_CONNECTION_FAIL_RESEND\tRetry\tリトライ\t重連\t재시도\n" +
"START_UP_JOGA_PLEASE_NOTE\tPLEASE NOTE\tご注意\t注意事項\t주의\n" +
"START_UP_JOGA_PLEASE_NOTE_DES\tThis game is free to download and play.<br>There are optional in-app<br>purchases that can be made.\tこのアプリは最後まで無料で遊ぶことができますが、<br>一部有料のアイテムを買うこともできます。\t本遊戲為免費下載遊玩，<br>但也可以購買遊戲內的商品。\t이 게임은 끝까지 무료로 즐길 수 있지만, <br>일부 유료 아이템을 구입할 수도 있습니다.\n" +
"START_UP_JOGA_PARENTAL_CONSENT\tPARENTAL CONSENT\t未成年（20歳未満）の方へ\t青少年玩家朋友們\t미성년자 유저 분들께\n" +
"START_UP_JOGA_PARENTAL_CONSENT_DES\tIf you are a minor,<br>you must have permission<br>from a parent or legal guardian<br>to make in-app purchases.\t有料のアイテムを買うときは、必ずお父さんやお母さんに<br>許可（おゆるし）をもらうか、一緒に買うようにしてください。\t如果想購買遊戲內的商品，<br>要先取得父母長輩的同意，<br>或是一起進行購買的操作喔。\t아직 미성년자인 유저 분들은<br>유료 아이템을 구입할 시, <br>반드시 부모님의 동의를 얻거나,<br>함께 구입해 주시길 바랍니다.\n" +
"HELP_INQUIRY_DIALOG_LIST_MEIL_7\tWe may give rewards to players for suggestions of improvements to the game that we find beneficial, and for bug reports we find to be valid. Please see \"Feedback\" in Help for more details.<br>Please be aware that you will not receive a direct reply regarding any matters reported through this feature.\t運営が有用だと判断したゲームに対する改善、発見したバグに対して、報酬を配ることがあります。詳しくはFAQの「ご意見・ご要望について」をご確認ください。<br>こちらの窓口からの問い合わせに関して、返信対応は行なわれませんのでご注意ください。\t玩家的意見反饋中，如果有對遊戲的改善意見，或發現遊戲中的系統故障，遊戲運營團隊可能將酌情給予一定的遊戲中報酬作為獎勵。詳細請參閱遊戲幫助中的「意見反饋」。<br>需要補充說明的是，玩家將不會收到來自運營團隊的直接回復。\t운영자가 유용하다고 판단한 게임에 대한 건의 사항, 버그 보고에 관하여 보상을 지급하는 경우가 있습니다. 자세한 내용은 도움말의 \"의견 / 요청\"을 참조하십시오. <br>이곳에서는 문의에 대해 답변을 하지 않으므로 양해해주시길 바랍니다.\n" +
"HELP_INQUIRY_DIALOG_LIST_MEIL_7_OK\tOK\tOK\t確定\tOK\n" +
"HELP_INQUIRY_NOTICE_INSIDE_LIST_MEIL_7_DES\tSuggestions<br>Please send us any suggestions that you think will improve the game. We also welcome any other thoughts you may have about the game.<br><br>Reporting a Bug<br>Let us know if you find any bug or issues with the game.  Please make sure to give as much detail as possible including your network connection (4G, LTE, Wi-Fi).\t[改善報告]<br>ゲーム内容に関する要望・改善提案があれば記載してください。<br>※プレイ中に気が付いたことなどでも大歓迎です<br><br>[発見したバグ]<br>発見したバグがあれば記載してください。<br>通信環境（4G、LTE、WiFi）、発生した場所、発生した事象の詳細を記載してください。\t「建議」<br>請填寫針對遊戲內容的意見和建議。<br>※我們也歡迎玩家提供遊戲中所產生的任何想法。<br><br>[故障發現]<br>請記錄您發現的遊戲故障。<br>請詳細記錄您的通信環境（4G、LTE、WiFi）、故障發生的場所、和具體的故障現象。\t[건의 사항]<br>게임 내용에 대한 요청, 개선안을 적어주십시오.<br>※플레이 중에 떠오른 아이디어 등도 대환영입니다.<br><br>[버그 보고]<br>발견한 버그에 대하여 적어주십시오.<br>접속 환경（4G, LTE, WiFi）, 발생 장소, 발생한 버그의 내용을 상세히 적어주십시오.\n";

		/// <summary>
		/// Maps each key to the text of the one language chosen at construction. The other language
		/// columns are discarded, so switching language needs a new instance.
		/// </summary>
		private Dictionary<string, string> uiDicMap;

		/// <summary>
		/// Parses the whole table eagerly, so the cost is paid once and every later lookup is a
		/// dictionary hit. DeviceInfo.Instance must already be usable when this object is created.
		/// </summary>
		public UIDicMappingBuildin()
		{
			// Created before parsing so that Get and Contains always have a map to query.
			uiDicMap = new Dictionary<string, string>();
			// The enum's integer value doubles as the field index within each row, where field 0
			// is the key. For example, a value of 2 picks the third field, which is the second
			// translation column. A value of 0 would store each key as its own text. A value
			// larger than a row's last field index throws IndexOutOfRangeException.
			LanguageCode languageType = DeviceInfo.Instance.LanguageCode;

			// Because the table ends with a newline, Split yields one empty string after the last
			// row; that element is why the empty check below exists.
			string[] lines = tsv.Split('\n');

			foreach (string line in lines)
			{
				// Skips the trailing empty element. Without this check, Split('\t') on it would
				// return a single empty field, and indexing a language column would throw.
				if (line == string.Empty)
				{
					continue;
				}

				// Fields are split on every tab with no quoting or trimming. A translation
				// therefore must not contain a tab, and leading or trailing spaces in a cell are
				// kept exactly as written.
				string[] items = line.Split('\t');
				// The header row is not skipped, so the key KEY is also stored, mapped to the
				// header cell of the chosen column. Add throws ArgumentException if a key repeats,
				// which would stop construction partway through the table.
				uiDicMap.Add(items[0], items[(int)languageType]);
			}
		}

		/// <summary>
		/// Returns the chosen-language text with every &lt;br&gt; replaced by \n, or the key itself
		/// when the key is not in the map. A missing entry therefore shows up on screen as its key
		/// instead of failing. For example, a stored value A&lt;br&gt;B comes back as A, a newline,
		/// then B. A null key makes ContainsKey throw ArgumentNullException.
		/// </summary>
		public string Get(string key)
		{
			// The check keeps the indexer below from throwing KeyNotFoundException, at the cost of
			// a second hash lookup for keys that are present.
			if (uiDicMap.ContainsKey(key))
			{
				// The replacement runs on every call and the stored text keeps its <br> tags. Only
				// this literal tag is converted; other bracketed tags and {0} placeholders pass
				// through unchanged.
				return uiDicMap[key].Replace("<br>", "\n");
			}

			// Returning the key rather than null or an empty string means callers cannot tell a
			// missing entry from text that happens to equal its key; Contains exists for that
			// distinction.
			return key;
		}

		/// <summary>
		/// Reports whether the key was present in the table. Unlike Get, it has no fallback, so it
		/// is the way to test for a missing translation before display.
		/// </summary>
		public bool Contains(string key)
		{
			// Like Get, this throws ArgumentNullException for a null key, because Dictionary does
			// not accept null keys.
			return uiDicMap.ContainsKey(key);
		}
	}
}
