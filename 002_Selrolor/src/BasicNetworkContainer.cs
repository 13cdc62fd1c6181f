/*
 * Bundles an Encog network with a per-input flag list and a version string, storing the given
 * references as they are.
 */
using Encog.Neural.Networks;
using System.Collections.Generic;

public class BasicNetworkContainer
{
    public string Version;
    public BasicNetwork BasicNetwork;
    public List<bool> InputsList;

    public BasicNetworkContainer(BasicNetwork _network, List<bool> inputsList, string version) {
        BasicNetwork = _network;
        InputsList = inputsList;
        Version = version;
    }
}
