// The project's layer collision matrix: only the layer pairs whose trigger handlers act on each other touch.
using UnityEngine;

public static class GameLayers
{
    /// <summary>Player shots and spells hit enemies, enemies and golems fight, enemy attacks hit golems and the wall (Default layer),
    /// the right border (GolemCatcher) catches golems and tornadoes; every other pair is ignored.</summary>
    public static void LayerMatrix()
    {
        int[,] touch =
        {
            { LayersHelper.UnitEnemy, LayersHelper.AttackPlayer },
            { LayersHelper.UnitEnemy, LayersHelper.SpellCollidable },
            { LayersHelper.UnitEnemy, LayersHelper.UnitPlayer },
            { LayersHelper.UnitPlayer, LayersHelper.AttackEnemy },
            { LayersHelper.UnitPlayer, LayersHelper.GolemCatcher },
            { LayersHelper.SpellCollidable, LayersHelper.GolemCatcher },
            { LayersHelper.AttackEnemy, 0 },
        };
        for (int a = 0; a < 32; a++)
        {
            for (int b = a; b < 32; b++)
            {
                bool on = false;
                for (int i = 0; i < touch.GetLength(0); i++)
                {
                    on |= (touch[i, 0] == a && touch[i, 1] == b) || (touch[i, 0] == b && touch[i, 1] == a);
                }
                Physics.IgnoreLayerCollision(a, b, !on);
            }
        }
    }
}
