// The tutorial scenes (tutorial001-003): the stage template with Tutorial01/02/03 and what each
// script expects to find.
using UnityEngine;

public static partial class Scenes
{
    static void Tutorial(int tutorial)
    {
        Battlefield(tutorial);
    }
}
