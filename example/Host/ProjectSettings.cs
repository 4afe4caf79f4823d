// The project settings the engine reads from the project: script execution order and the layer collision matrix.
using UnityEngine;

public static class ProjectSettings
{
    public static void Apply()
    {
        EngineHost.SetExecutionOrder(typeof(PlayerState), -200);
        EngineHost.SetExecutionOrder(typeof(WallState), -150);
        EngineHost.SetExecutionOrder(typeof(UnitFactory), -100);
        EngineHost.SetExecutionOrder(typeof(SpellFactory), -100);
        EngineHost.SetExecutionOrder(typeof(TurretFactory), -100);
        EngineHost.SetExecutionOrder(typeof(AttackFactory), -100);
        GameLayers.LayerMatrix();
    }
}
