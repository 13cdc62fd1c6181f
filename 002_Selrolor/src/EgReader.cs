using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Encog.ML;
using Encog.ML.Factory;
using Encog.ML.Factory.Parse;
using Encog.ML.Prg.Opp;
using Encog.Neural.Networks;

public static class EgReader
{
    public static BasicNetworkContainer LoadNeuralNetwork(string textContents)
    {
        // strings instead of file
        var strReader = new StringReader(textContents);

        if (strReader == null)
        {
            return null;
        }

        string readLine;
        // The first twelve lines are read and discarded, and the thirteenth holds the layer sizes;
        // a text with fewer lines leaves readLine null, so the Substring call below throws.
        readLine = strReader.ReadLine();
        readLine = strReader.ReadLine();
        readLine = strReader.ReadLine();
        readLine = strReader.ReadLine();
        readLine = strReader.ReadLine();
        readLine = strReader.ReadLine();
        readLine = strReader.ReadLine();
        readLine = strReader.ReadLine();
        readLine = strReader.ReadLine();
        readLine = strReader.ReadLine();
        readLine = strReader.ReadLine();
        readLine = strReader.ReadLine();
        readLine = strReader.ReadLine();
        // Keeps everything after the first '='; with no '=' IndexOf gives -1, so the whole line is
        // kept.
        readLine = readLine.Substring(readLine.IndexOf('=') + 1);

        var layerSizes = readLine.Split(',');      // where we get the number of layers
        // The string is built from the reversed list, so the last listed size becomes the first
        // layer: "2,5,3" yields 3, 5, 2.
        Array.Reverse(layerSizes);

        var networktype = $"{layerSizes[0]}";

        // Each following size is appended after a bias-sigmoid link, so 3, 5, 2 gives
        // "3:B->SIGMOID->5:B->SIGMOID->2".
        for (int i = 1; i < layerSizes.Length; i++)
        {
            networktype += $":B->SIGMOID->{layerSizes[i]}";
        }

        readLine = strReader.ReadLine();
        readLine = strReader.ReadLine();
        readLine = strReader.ReadLine();
        readLine = strReader.ReadLine();
        readLine = strReader.ReadLine();
        readLine = strReader.ReadLine();
        readLine = readLine.Substring(readLine.IndexOf('=') + 1);

        var weights = readLine.Split(',');      // where we get weights
        double[] netWeightsArray = new double[weights.Length];
        int weightIndex = 0;

        // Each weight goes through Helpers.StringToFloat and is stored as a double in the same
        // order it was listed.
        foreach (var weight in weights)
        {
            netWeightsArray[weightIndex] = Helpers.StringToFloat(weight);
            ++weightIndex;
        }

        var methodFactory = new MLMethodFactory();
        // The factory builds the network from the architecture string, so the decoded array must
        // follow the weight layout of that architecture.
        var network = methodFactory.Create("feedforward", networktype, 0, 0);
        ((IMLEncodable)network).DecodeFromArray(netWeightsArray);// where we load weights

        readLine = strReader.ReadLine();
        readLine = strReader.ReadLine();
        readLine = strReader.ReadLine();
        readLine = strReader.ReadLine();
        readLine = strReader.ReadLine();
        readLine = strReader.ReadLine();
        readLine = strReader.ReadLine();
        readLine = strReader.ReadLine();
        string exampleInput = readLine.Replace("exampleInput", string.Empty).Replace(" v", string.Empty);
        readLine = strReader.ReadLine();

        string[] data = readLine.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
        List<bool> contextsList = new List<bool>();
        // There is one flag per network input: an entry of exactly "-1" gives false, and anything
        // else gives true. Fewer entries than CyclistNPC.NETWORK_INPUTS push the index out of
        // range.
        for (int index = 0; index < CyclistNPC.NETWORK_INPUTS; ++index)
        {
            contextsList.Add(!data[index].Equals("-1"));
        }

        return new BasicNetworkContainer((BasicNetwork)network, contextsList, exampleInput);
    }
}
