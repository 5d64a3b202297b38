/// <summary>
/// Holds the fixed strings that are not read from the locale table, each as a public static field
/// with a Kr or Jp suffix. They cover the mini-game guide, its alert and its finish message, three
/// lines for returning users, the review prompt and its reward notice, the alert dialog title and
/// button labels, and the quit confirmation. L picks one of each pair by language code and falls
/// back to the Jp string for any code other than "kr", so a new text needs both fields. Embedded \n
/// characters break the lines on screen.
/// </summary>
public class GameText
{
	#region Japanese
	public static string guideTextJp = "船を左右に動かして敵を\nうまく避けながら\nゴールドをGETしてください!";	
	public static string guideAlertJp = "本ゲームのダウンロードを\nお待ちの間ミニゲームに\n挑戦してみましょう！";
	public static string gameOverJp = "お待たせしました！\n\nダウンロードが完了されました";	
	#endregion
	/// <summary>
	/// 한국어 
	/// </summary>
	#region Korean
    public static string guideTextKr = "배를 좌우로 움직여 적을\n잘 피하면서\n 골드를 모아보세요!";
    public static string guideAlertKr = "이 게임의 다운로드를\n 기다리는 동안 미니게임에 도전해 봅시다!";
    public static string gameOverKr = "다운로드가 완료되었습니다.";


    public static string returnToUser1Kr = "저기 라몬이 보여요! 지금이 찬스에요!";

    public static string returnToUser2Kr = "몬스터가 몰려와요! 지금 전투 준비를 하지 않으면!";

    public static string returnToUser3Kr = "안돼, 위험해요!";

    public static string returnToUser1Jp = "ラモンが見える！今こそがチャンスです！";

    public static string returnToUser2Jp = "モンスターが押し寄せてきます！直ちに出航しないと！";

    public static string returnToUser3Jp = "ダメ！危ない！";

    public static string reviewMessageKr = "만테카 히어로가 즐거우셨다면 리뷰를 남겨주세요! 즉시 200 만테카스타를 드립니다! 지금 리뷰를 쓰러 가시겠습니까?";
    public static string rewardMessageKr = "200 만테카스타가 지급되었습니다.";


    public static string alertTitleKr = "알림";
    public static string alertYesKr = "네";
    public static string alertNoKr = "아니오";
    public static string alertConfirmKr = "확인";

    public static string alertTitleJp = "お知らせ";
    public static string alertYesJp = "はい";
    public static string alertNoJp = "いいえ";
    public static string alertConfirmJp = "確認";

    public static string reviewMessageJp = "レビューを書いて200マンテカスターをゲット！今すぐレビューを書きますか？";
    public static string rewardMessageJp = "200マンテカスターをゲットしました！";

    public static string applicationQuitMessageKr = "게임을 종료하시겠습니까?";
    public static string applicationQuitMessageJp = "ゲームを終了しますか？";
    #endregion
}
