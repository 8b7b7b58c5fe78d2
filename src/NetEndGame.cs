/*
 * Plays an endgame passed in the scene bundle against the computer and reports wins to the server.
 * SubclassStart copies the endgame id, fen and price into EndGameMenu and loads the board, or goes
 * back to the previous scene when no bundle was passed. gameover uses the stored id to claim the
 * win with action 1018, and SwitchGo checks the draw counter before letting the computer move.
 */
using UnityEngine;
using scut.network;

public class NetEndGame : SingePlayerGame
{
    public NetEndGame():base()
    {

    }
    public override void SubclassStart()
    {
        Position.init(2);
        //显示走法数
        UI.instance.MoveNumText.SetActive(true);

        ActionParam bundle = MySceneManager.getBundle();
        if (bundle != null)
        {
            EndGameMenu.endGameID = (int)bundle["endGameID"];
            EndGameMenu.fen = bundle["fen"].ToString();
            EndGameMenu.price = (int)bundle["price"];

            UI.instance.SetMode(Game.Mode.EndGame);
            UI.instance.ReadFen(EndGameMenu.fen);
            Game.isGameOver = true;
        }
        else
        {
            MySceneManager.BackLast();
            Game.isGameOver = false;
        }
    }



    /// <summary>
    /// 判断是否判和
    /// </summary>
    /// <returns></returns>
    bool isDraw()
    {
        int cptDrw = Position.LastMove().CptDrw;
        // The countdown is shown from -40 on, for example -60 shows 20 (-60 + 80); only exactly
        // -80 counts as a draw.
        if (cptDrw <= -40)
        {
            Fade.instance.textFadeOut(((cptDrw - (-80)) + "步内未吃子判和"));
        }
        //以五十回合判和
        if (cptDrw == -80) return true; else return false;
    }
    public override void SwitchGo()
    {
        if (isDraw())
        {
            this.gameover(true, false);
        }
        ShowStep();
        switch (Position.sdPlayer)
        {
            case 0: if (isRedComputer) TurnToComputer(); break;
            case 1: if (isBlackComputer) TurnToComputer(); break;
        }
    }

    public override void gameover(bool isDraw, bool isGiveUp)
    {
        if (isDraw == true)
        {
            print("和棋");
        }
        else
        {
            if (isGiveUp)
            {
                Sound.instance.Play(Sound.soundName.win);
            }
            else
            {
                Sound.instance.Play(Sound.soundName.juesha);
            }
            // When the side to move is the local color, the player lost and nothing is sent.
            // Otherwise the win is reported and the returned winCoin is shown.
            if (Game.myColor == Position.sdPlayer)
            {
                print("输了");
            }
            else
            {
                //调用网络接口
                ActionParam actionParam = new ActionParam();
                actionParam["endGameID"] = EndGameMenu.endGameID;
                Base.Send(1018, actionResult =>
                {
                    Base.PromptMessage("恭喜您赢得了" + actionResult["winCoin"].ToString() + "金币");
                }
                ,actionParam
            );
            }
            ShowWiner(Position.sdPlayer);
        }
        isGameOver = true;
    }
}
