/*
 * Handles Photon lobby and room callbacks. It sets up player custom properties on connect, joins
 * the lobby once the master server is reached, and has the master client keep the room's
 * visibility in step with its player count. It also shares one PhotonView ID through the room so
 * that every client's PhotonConnector uses the same view. It clears the local Ready flag whenever
 * a player leaves or this client leaves the room.
 */
namespace Battle.SyncBattle.Lobby {
    public class LobbyPhotonEvent : DelegatableIPunCallbacks {

        public override void OnConnectedToPhoton() {
            PhotonCustomProperty.Initialize();
            base.OnConnectedToPhoton();
        }

        public override void OnConnectedToMaster() {
            // Joining the lobby here is what lets OnJoinedLobby and room list updates follow.
            PhotonNetwork.JoinLobby();
            base.OnConnectedToMaster();
        }

        public override void OnJoinedLobby() {
            base.OnJoinedLobby();
        }

        public override void OnPhotonPlayerConnected(PhotonPlayer newPlayer) {
            // マスタークライアントならば、新規プレイヤーの接続時に入室の可否を設定する
            if (PhotonNetwork.isMasterClient) {
                var room = PhotonNetwork.room;
                // The room is hidden once it is full: with maxPlayers 2 and playerCount 2, visible
                // becomes false and the room drops out of matchmaking.
                room.visible = room.playerCount < room.maxPlayers;
            }

            base.OnPhotonPlayerConnected(newPlayer);
        }

        public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) {
            // マスタークライアントならば、プレイヤー退出時に入室の可否を設定する
            if (PhotonNetwork.isMasterClient) {
                // After anyone leaves there is at least one free slot, so the room is shown again
                // without checking the count.
                PhotonNetwork.room.visible = true;
            }

            // 自プレイヤーの Ready 状態をクリア
            PhotonCustomProperty.IsReady = false;
            base.OnPhotonPlayerDisconnected(otherPlayer);
        }

        public override void OnCreatedRoom() {
            base.OnCreatedRoom();

            // ルームに ViewID をセットし、PhotonConnector に PhotonView を保持させる
            var viewID = PhotonNetwork.AllocateViewID();
            PhotonNetwork.room.SetViewID(viewID);
            PhotonConnector.Instance.PhotonView.viewID = viewID;
        }

        public override void OnJoinedRoom() {
            base.OnJoinedRoom();

            // PhotonView がないクライアントならば、ルームから ViewID を取得し、PhotonConnector に PhotonView を保持させる
            if (!PhotonNetwork.isMasterClient) {
                // The creator is master client, so it skips this and keeps the ID it set in
                // OnCreatedRoom; other clients read the stored ID so their views match.
                PhotonConnector.Instance.PhotonView.viewID = PhotonNetwork.room.GetViewID();
            }
        }

        public override void OnLeftRoom() {
            // 自プレイヤーの Ready 状態をクリア（ロビーへ戻った時に前回の状態を引き継がないため）
            PhotonCustomProperty.IsReady = false;
            base.OnLeftRoom();
        }
    }
}
