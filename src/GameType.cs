/*
 * Game modes numbered from 1: stage play and PVP.
 */
using DG.Tweening;

public enum GameType
{
    GT_STAGE = 1,                  //闯关
    GT_PVP = 2,                    //pvp
}
