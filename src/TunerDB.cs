/*
 * Serializable tuner data: a list of ABSet entries, each holding a name, a difficulty level,
 * global parameters and a list of stage parameters.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class TunerDB
{
    public List<ABSet> ABSet;
}

[Serializable]
public class ABSet
{
    public string name;
    public string difficultyLevel;
    public GlobalParameters GlobalParameters;
    public List<StageParameters> StageParameters;
}

[Serializable]
public class GlobalParameters
{
}

[Serializable]
public class StageParameters
{
}
