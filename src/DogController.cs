/// <summary>
/// Named slots for parts of the dog and the costume pieces worn on them, with undef as minus one
/// and numBones after the last slot, plus the dog's three activity states.
/// </summary>
public enum DogBone
{
    undef = -1,
    root = 0,
    brest,
    legs,
    feet,
    head,
    nose,
    ears,
    eyes,
    mouth,
    tongue,
    tail,
    neck,
    costume_shoes,
    costume_glasses,
    costume_hat,
    costume_beard,
    costume_neck,
    costume_mouth,
    costume_brest,
    back,
    costume_nose,
    // ---
    numBones
}

public enum DogState
{
    idle = 0,
    waitingForItem = 1,
    busy = 2
}
