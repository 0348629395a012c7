namespace DataModel
{
    //************************************************************************
    //  レビュー依頼用のデータモデル
    //************************************************************************
    public interface IReviewRequest
    {
        //  レビュー依頼モーダルを出す条件をクリアしているかどうか
        bool ShowReviewRequest { get; }

        //  条件を判断するための情報を更新
        void Update(bool isTargetUser, int latestVersion);
    }
}
