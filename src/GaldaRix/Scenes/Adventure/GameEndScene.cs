/*
 * A scene singleton for the game-end scene, with no behaviour of its own.
 */
using GameFramework.GameObjects.Components;



namespace GaldaRix.Scenes.Adventure
{
    
    public class GameEndScene : Singleton<GameEndScene>
    {

    }
}
