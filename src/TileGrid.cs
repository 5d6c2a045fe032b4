using UnityEngine;

public enum TILE_POINT_DEF
{
    EMPTY,
    NONE,

    AREA,
    PATH
}
/// <summary>
/// Area corners come first, then path edges.
/// </summary>
public enum TILE_PTS
{
    //AREA
    TOP_LT,
    TOP_RT,

    BTM_LT,
    BTM_RT,

    //PATH
    TOP,
    BTM,
    LT,
    RT
}

public enum ROT_DIR
{
    NONE,
    N,
    S,
    E,
    W,
    UP,
    DN
}

// addressed as [0000 001 000]
// xyz1 = bit off/on
// xyz2 = number of subdivision

// 000 0 1 - maze subtile [01]
// 000 1 1 - terrain subtile [09]
// 000 0 2 - maze tile    [02]
// 000 1 2 - terrain tile [10]

//000 0000 -- EMPTY
public enum TILE_DEFS
{
    /// <summary>
    /// Groups start at 0, 3, 0x20 and 64; values inside a group just count up by one.
    /// </summary>
    EMPTY   = 0x00,                      //000 0000

    //AREA CASES : xpa1
    // xp = path flags
    // xa = area flags

    AREA    = 3,                            //XXX.A
    AREA_STRAIGHT_BTM     = AREA + 1,       //XXX.A | BTM
    AREA_STRAIGHT_TOP     = AREA_STRAIGHT_BTM + 1,       //XXX.A | TOP
    AREA_STRAIGHT_LT      = AREA_STRAIGHT_TOP + 1,       //XXX.A | LT
    AREA_STRAIGHT_RT      = AREA_STRAIGHT_LT + 1,       //XXX.A | RT


    AREA_INNER_TL   = AREA_STRAIGHT_RT + 1,       //XXX A | TOP|LT
    AREA_INNER_TR   = AREA_INNER_TL +1,       //XXX A | TOP|RT
    AREA_INNER_BL   = AREA_INNER_TR +1,       //XXX A | BTM|LT
    AREA_INNER_BR   = AREA_INNER_BL +1,       //XXX A | BTM|RT

    AREA_OUTER_TL    = AREA_INNER_BR + 1,       //XXX A | 0100 (OTL)
    AREA_OUTER_TR    = AREA_OUTER_TL + 1,       //XXX A | 0101 (OTR)
    AREA_OUTER_BL    = AREA_OUTER_TR + 1,       //XXX A | 0110 (OBL)
    AREA_OUTER_BR    = AREA_OUTER_BL + 1,       //XXX A | 0111 (OBR)

    AREA_OUTER_TLBR  = AREA_OUTER_BR + 1,          //XXX A | 1000 //OUTER THIN DIAGONAL
    AREA_OUTER_TRBL  = AREA_OUTER_TLBR + 1,        //XXX A | 1010

    AREA_INNER_TLBR  = AREA_OUTER_TRBL + 1,          //XXX A | 1001 //INNER SPECIAL CASE - NO PATH
    AREA_INNER_TRBL  = AREA_INNER_TLBR + 1,        //XXX A | 1011

    /// <summary>
    /// AREA_INV is 21, below PATH at 0x20, so the two groups do not overlap.
    /// </summary>
    AREA_INV         = AREA_INNER_TRBL + 1,        //NOT AREA

    //PATH CASES : xp1a
    PATH   = 0x20,                          //xp1. - centered path
    PATH_I_H   = PATH + 1,                      //xp1. |BTM|TOP
    PATH_I_V   = PATH_I_H + 1,                  //xp1. |LT|RT

    PATH_U_TOP    = PATH_I_V + 1,           //xp1. |top - T up
    PATH_U_BTM    = PATH_U_TOP + 1,         //xp1. |btm - T down
    PATH_U_LT     = PATH_U_BTM + 1,         //xp1. |lt - T left
    PATH_U_RT     = PATH_U_LT + 1,          //xp1. |rt - T right

    PATH_L_TL   = PATH_U_RT + 1,                //xp1. |TL - angle
    PATH_L_TR   = PATH_L_TL + 1,                //xp1. |TR - angle
    PATH_L_BL   = PATH_L_TR + 1,                //xp1. |BL - angle
    PATH_L_BR   = PATH_L_BL + 1,                //xp1. |BR - angle

    PATH_T_TOP    = PATH_L_BR + 1,
    PATH_T_BTM    = PATH_T_TOP + 1,
    PATH_T_LT     = PATH_T_BTM + 1,
    PATH_T_RT     = PATH_T_LT + 1,
    /// <summary>
    /// PATH_X comes to 0x20 + 16 = 48, still below CONNECT_EMPTY.
    /// </summary>
    PATH_X         = PATH_T_RT + 1,         //centered path twice


    /// CONNECT CASES ///
    CONNECT_EMPTY       = 64,                               // connect path node to nothing
    CONNECT_T_TOP       = CONNECT_EMPTY + 1,                //xp1. |top - T up
    CONNECT_T_BTM       = CONNECT_T_TOP + 1,                //xp1. |btm - T down
    CONNECT_T_LT        = CONNECT_T_BTM + 1,                //xp1. |lt - T left
    CONNECT_T_RT        = CONNECT_T_LT + 1,                 //xp1. |rt - T right

    /// <summary>
    /// All tile values stay below 128, so this can size lookup tables.
    /// </summary>
    NUM_TILEDEFS        = 128,
}

public enum TILE_PIECE
{
    NONE,

    AREA,   //All subdivisions are this
    AREA_I, //Vertical or Horizontal straight
    AREA_L_outer, //Outer corner piece
    AREA_L_inner, //Inner corner piece
    AREA_diagonal, //outer diagonal piece
    AREA_inverse, //inner diagonal piece


    PATH_I,  //Vert or Horiz straight
    PATH_L, //Corner bend piece
    PATH_T, //T Switch
    PATH_X, //4 way switch
    PATH_U, //Dead end

    /// <summary>
    /// T-shaped joint to a connect node, pairing with the CONNECT_T values.
    /// </summary>
    CONNECT_T
}
