/*
 * Builds a fixed Encog feedforward network from the hard-coded WEIGHTS and runs it on a sample
 * input. createNetwork makes the layout through the factory and then loads the weights into it, so
 * the array must match that layout's encoded size.
 */
using Encog.ML;
using Encog.ML.Factory;
using Encog.ML.Data;
using Encog.Neural.Networks;
using Encog.ML.Data.Basic;

public class NeuralNetwork
{
    /// <summary>
    /// Holds 61 values. With bias on the input and both hidden layers, the layout needs (4+1)*5 +
    /// (5+1)*5 + (5+1)*1 = 25 + 30 + 6 = 61, so any layout change needs a matching array.
    /// </summary>
    public static readonly double[] WEIGHTS = new double[] {
        0.8940321532, 0.8771871009, -1.6685301952, 0.3878394627, -1.0775685877, -1.0076958014, 0.7724947984, 0.9828870918, 0.6310185935, -0.3804553202,
        -0.1746448911, -0.1496089828, 1.2660577999, 0.4928817159, -0.8252556723, -0.1585917074, 0.296885481, -0.2262659998, -1.7802313753, 0.2544919973, -0.1162764315,
        0.837400498, -0.1751181058, 0.2849129966, 0.5460188985, 0.279033322, 0.946466127, 0.2693880243, -0.6057221008, -0.0718271103, -1.3793543964, 0.2782212983, 0.5161328627,
        0.1648338749, -0.6765566244, -0.1130807484, -0.0018009448, -0.0900501952, -0.0887418124, 2.9766510442, -0.4542751045, -0.1563748352, 0.7258364282, 0.3685021042,
        0.6268666907, -0.471950173, 0.2592920833, -0.3032336468, -0.7832755568, 0.3345506585, 0.4663543136, 0.1491276065, -0.0342774016, -0.3306259235, -0.2351764886,
        0.8266869062, -0.82861535, 0.4777176425, 0.361592715, 0.7907043136, -0.8208493611
    };

    public NeuralNetwork()
    {
        BasicNetwork network = (BasicNetwork)createNetwork();
        // Four values, one per input neuron; the output array has one slot for the single output
        // neuron.
        double[] input = new double[] { 0.5d, 1d, 0.5d, 0.5d };
        double[] output = new double[1];

        // First way of computing a network
        network.Compute(input, output);
        // Second way of computing a network
        IMLData inputData = new BasicMLData(input, true);
        // Runs the same input again, returning the result as a new IMLData instead of filling an
        // array.
        network.Compute(inputData);
    }

    public static IMLMethod createNetwork()
    {
        MLMethodFactory methodFactory = new MLMethodFactory();
        // Layout string: 4 inputs with bias, sigmoid, 5 hidden with bias, sigmoid, 5 hidden with
        // bias, sigmoid, 1 output.
        IMLMethod result = methodFactory.Create("feedforward", "4:B->SIGMOID->5:B->SIGMOID->5:B->SIGMOID->1", 0, 0);
        ((Encog.ML.IMLEncodable)result).DecodeFromArray(WEIGHTS);
        return result;
    }
}
