/*
 * Declares enums for rectangle corners, the game's scenes, its menu screens, and whether the menu
 * or game module is active.
 */
using UnityEngine;
using EnergyNetwork;

public enum CORNERS
{
    DOWN_LEFT,
    TOP_LEFT,
    TOP_RIGHT,
    DOWN_RIGHT
}

public enum Scenes
{
    MainMenu,
    Credits,
    CockUpScreen,
    FirstGameScene,
    LightingScene,
    ShroomsScene,
    NebulaScene
}


public enum Menus
{
    Main,
    Settings,
    Resolution,
    Quit,
    Pause,
    Loading,
    NoMenus
}

public enum CurrentModule
{
    MenuModule,
    GameModule
}
