/// <summary>
/// Serializable holder for one TrampolinTrick's animation name.
/// </summary>
[System.Serializable]
public class TrampolinTrick
{
    public string animation;
}
