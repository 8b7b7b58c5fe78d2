/*
 * Sets up local games against the computer or on one shared board. SubclassStart picks the UI for
 * Game.mode, and SwitchGo checks the draw counter, shows the move and starts the computer when the
 * side to move is flagged as computer.
 */
using UnityEngine;
using scut.network;
using UnityEngine.SceneManagement;

public class SingePlayerGame : Game
{
    public SingePlayerGame()
    {

    }
    public override void SubclassStart()
    {
        Position.init(2);
        //显示走法数
        UI.instance.MoveNumText.SetActive(true);
        switch (Game.mode)
        {
            //估值测试
            case Mode.Evaluate:
                UI.instance.SetMode(Game.Mode.Evaluate);
                break;
            //单电脑局
            case Mode.SingePlayerGame:
                UI.instance.SetMode(Game.Mode.SingePlayerGame);
                break;

            //残局挑战
            case Game.Mode.Challenge:
                UI.instance.ReadChessBookButton();
                break;
            //双电脑局
            case Mode.DoublePlayerGame:
                UI.instance.SetMode(Game.Mode.DoublePlayerGame);
                break;
            //摆棋局
            case Mode.PlaceGame:
                UI.instance.EnterPlaceMode();
                break;
            //打谱
            case Game.Mode.DaPu:
                UI.instance.SetMode(Game.Mode.DaPu);
                break;
            //连线
            case Mode.EndGame:
                // An endgame needs a bundle with endGameID, fen and price. With a bundle the board
                // is loaded and the method returns early, so isGameOver stays true. Without one
                // the previous scene is loaded and play is enabled below.
                ActionParam bundle = MySceneManager.getBundle();
                if (bundle != null)
                {
                    EndGameMenu.endGameID = (int)bundle["endGameID"];
                    EndGameMenu.fen = bundle["fen"].ToString();
                    EndGameMenu.price = (int)bundle["price"];

                    UI.instance.SetMode(Game.Mode.EndGame);
                    UI.instance.ReadFen(EndGameMenu.fen);
                    Game.isGameOver = true;
                    return;
                }
                else
                {
                    MySceneManager.BackLast();
                }
                break;
        }
        // Every path except a loaded endgame reaches this line with play enabled; modes not listed
        // only get the move counter.
        Game.isGameOver = false;
    }
    /// <summary>
    /// 判断是否判和
    /// </summary>
    /// <returns></returns>
    bool isDraw()
    {
        // A draw is declared only when the counter reaches exactly -80; from -40 on the remaining
        // count is shown, for example -45 shows 35.
        int cptDrw = Position.LastMove().CptDrw;
        if (cptDrw <= -40)
        {
            Fade.instance.textFadeOut(((cptDrw - (-80)) + "步内未吃子判和"));
        }
        //以五十回合判和
        if (cptDrw == -80) return true; else return false;
    }
    /// <summary>
    /// 切换走棋方
    /// </summary>
    public override void SwitchGo()
    {
        // The draw check does not stop the flow: the move is still shown, and the computer may
        // still be asked to move.
        if(isDraw())
        {
            this.gameover(true,false);
        }
        ShowStep();
        switch (Position.sdPlayer)
        {
            case 0: if(isRedComputer) TurnToComputer();break;
            case 1: if(isBlackComputer)TurnToComputer();break;
        }
    }
}
