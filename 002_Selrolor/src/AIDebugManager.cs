/*
 * Keeps in-memory AI debug logs with a size cap: one global list and one list per strategy
 * executor id. AddMessage(Team, msg) tags each message and appends it to both lists.
 * GetLogsForTeam reads one list back as newline-joined text, where id 0 selects the global list.
 */
using System.Collections.Generic;

public class AIDebugManager : Singleton<AIDebugManager>
{
    /// <summary>
    /// Per-list cap: once a list holds 20 entries, the oldest is dropped before each append.
    /// </summary>
    public const int MAX_MSGS = 20;

    public List<string> Messages;
    /// <summary>
    /// Keyed by the executor's AssignedId; a list is created on the first write or read for that
    /// id.
    /// </summary>
    public Dictionary<int, List<string>> CyclistMessages;
    public AIDebugWindow Window;

    protected AIDebugManager()
    {
        // Reset runs here so both collections exist before any call.
        Reset();
    }

    /// <summary>
    /// Assigns new collections rather than clearing them, so lists handed out earlier keep their
    /// old contents.
    /// </summary>
    public void Reset()
    {
        Messages = new List<string>();
        CyclistMessages = new Dictionary<int, List<string>>();
    }

    public string GetAllLogs()
    {
        return GetLogsForTeam(null);
    }

    public string GetLogsForTeam(Team team)
    {
        // A null team maps to id 0, the global list; an empty list yields an empty string.
        List<string> list = GetMessages(team != null ? team.StrategyExecutor.AssignedId : 0);
        string logs = string.Empty;
        for (int i = 0; i < list.Count; i++) {
            if (i > 0) logs += "\n";
            logs += list[i];
        }

        return logs;
    }

    public void AddMessage(Team team, string msg)
    {
        // E.g. team id 3 and executor named X give "[T#3][X] msg"; without static data the team
        // tag is "P".
        string aux = "[T#" + (team.Data.StaticData != null ? team.Data.StaticData.TeamId.ToString() : "P") + "][" +
                     ((team.StrategyExecutor != null) ? team.StrategyExecutor.Data.Name : "NULL") + "] " + msg;
        AddMessage(aux, Messages);

        List<string> cyclistMsgs = (team.StrategyExecutor != null && CyclistMessages.ContainsKey(team.StrategyExecutor.AssignedId)) ? CyclistMessages[team.StrategyExecutor.AssignedId] : null;
        if (cyclistMsgs == null && team.StrategyExecutor != null) {
            cyclistMsgs = new List<string>();
            CyclistMessages.Add(team.StrategyExecutor.AssignedId, cyclistMsgs);
        }

        // With no executor, cyclistMsgs stays null and the helper skips it, so the message goes
        // only to the global list.
        AddMessage(aux, cyclistMsgs);
    }

    private void AddMessage(string msg, List<string> list)
    {
        if (list != null) {
            if (list.Count >= MAX_MSGS) {
                list.RemoveAt(0);
            }
            list.Add(msg);
        }
    }

    private List<string> GetMessages(int id)
    {
        if (id == 0) {
            return Messages;
        }

        List<string> list = (CyclistMessages.ContainsKey(id)) ? CyclistMessages[id] : null;
        if (list == null) {
            list = new List<string>();
            CyclistMessages.Add(id, list);
        }

        return list;
    }
}
