/*
 * Wraps a predicate over team, objective, stage and an int; Validate forwards its arguments and
 * returns the delegate's answer.
 */
using System;

public class AIPreCondition
{
    public Func<TeamData, CyclistAIObjectiveStaticData, EtapeData, int, bool> Validation;

    public AIPreCondition(Func<TeamData, CyclistAIObjectiveStaticData, EtapeData, int, bool> validationMethod)
    {
        Validation = validationMethod;
    }

    public bool Validate(TeamData team, CyclistAIObjectiveStaticData objective, EtapeData etapeData, int index)
    {
        return Validation(team, objective, etapeData, index);
    }
}
