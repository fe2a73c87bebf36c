using UnityEngine;

/// <summary>
/// Names for agents that were given none (riders, bots).
/// </summary>
public static class NameBank
{
    static readonly string[] k_names = {
        "Akira", "Bex", "Cole", "Dara", "Eiji", "Fen", "Gus", "Hana", "Ivo", "Juno",
        "Kai", "Lux", "Mika", "Nico", "Oz", "Pia", "Quin", "Rin", "Sol", "Taro"
    };

    public static string getRandomName()
    {
        return k_names[Random.Range(0, k_names.Length)];
    }
}
