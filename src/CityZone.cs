/// <summary>The parts of the city that have their own music; SoundLoopController keeps one CityZoneSoundScape for each.</summary>
public enum CityZone
{
    apartment,
    market,
    factory,
    temple
}
