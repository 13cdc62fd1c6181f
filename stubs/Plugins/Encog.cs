// Stand-in for Encog 3 (the machine-learning library; no registry serves it here): the feed-forward network that the
// game makes from an architecture ("4:B->SIGMOID->5:B->SIGMOID->1"), loads weights into and computes. Each layer after
// the input has the activation named before it (SIGMOID, else linear); ":B" gives a layer a bias neuron (always 1).
// The weights keep Encog's flat layout: the output layer's first, then the layer before it, and so on; for each target
// neuron its incoming weights from the layer below, the bias's last.
using System;
using System.Collections.Generic;

namespace Encog.ML
{
    public interface IMLMethod
    {
    }

    public interface IMLEncodable
    {
        void DecodeFromArray(double[] encoded);
    }
}

namespace Encog.ML.Data
{
    public interface IMLData
    {
        int Count { get; }
        double this[int index] { get; }
    }
}

namespace Encog.ML.Data.Basic
{
    public class BasicMLData : Encog.ML.Data.IMLData
    {
        private readonly double[] data;

        public BasicMLData(double[] d, bool copy)
        {
            data = copy ? (double[])d.Clone() : d;
        }

        public int Count
        {
            get { return data.Length; }
        }

        public double this[int index]
        {
            get { return data[index]; }
        }
    }
}

namespace Encog.ML.Factory
{
    public class MLMethodFactory
    {
        public IMLMethod Create(string methodType, string architecture, int input, int output)
        {
            if (methodType != "feedforward")
                throw new NotSupportedException("Encog stand-in: only feedforward networks, not " + methodType);
            return new Encog.Neural.Networks.BasicNetwork(architecture);
        }
    }
}

namespace Encog.Neural.Networks
{
    using Encog.ML;
    using Encog.ML.Data;
    using Encog.ML.Data.Basic;

    public class BasicNetwork : IMLMethod, IMLEncodable
    {
        // From the input layer to the output layer.
        private readonly List<int> counts = new List<int>();
        private readonly List<bool> biases = new List<bool>();
        private readonly List<bool> sigmoids = new List<bool>();
        private readonly double[] weights;

        public BasicNetwork(string architecture)
        {
            bool sigmoid = false;
            foreach (string part in architecture.Split(new[] { "->" }, StringSplitOptions.None))
            {
                string token = part.Trim();
                if (token.ToUpperInvariant() == "SIGMOID")
                {
                    sigmoid = true;
                    continue;
                }
                string[] layer = token.Split(':');
                counts.Add(int.Parse(layer[0]));
                biases.Add(layer.Length > 1 && layer[1].ToUpperInvariant() == "B");
                sigmoids.Add(sigmoid);
                sigmoid = false;
            }
            int total = 0;
            for (int i = 1; i < counts.Count; i++)
                total += counts[i] * SourceCount(i - 1);
            weights = new double[total];
        }

        private int SourceCount(int layer)
        {
            return counts[layer] + (biases[layer] ? 1 : 0);
        }

        public void DecodeFromArray(double[] encoded)
        {
            if (encoded.Length != weights.Length)
                throw new ArgumentException("The network has " + weights.Length + " weights, not " + encoded.Length);
            Array.Copy(encoded, weights, weights.Length);
        }

        public void Compute(double[] input, double[] output)
        {
            double[] values = new double[counts[0]];
            Array.Copy(input, values, values.Length);
            // The weights into the output layer come first: the block into layer i starts after those into the layers above it.
            int offset = weights.Length;
            for (int i = 1; i < counts.Count; i++)
            {
                int sources = SourceCount(i - 1);
                offset -= counts[i] * sources;
                double[] next = new double[counts[i]];
                for (int j = 0; j < next.Length; j++)
                {
                    int from = offset + j * sources;
                    double sum = biases[i - 1] ? weights[from + values.Length] : 0d;
                    for (int k = 0; k < values.Length; k++)
                        sum += weights[from + k] * values[k];
                    next[j] = sigmoids[i] ? 1d / (1d + Math.Exp(-sum)) : sum;
                }
                values = next;
            }
            Array.Copy(values, output, values.Length);
        }

        public IMLData Compute(IMLData input)
        {
            double[] values = new double[input.Count];
            for (int i = 0; i < values.Length; i++)
                values[i] = input[i];
            double[] output = new double[counts[counts.Count - 1]];
            Compute(values, output);
            return new BasicMLData(output, false);
        }
    }
}

// Namespaces that the game imports without calling anything from them.
namespace Encog.ML.Factory.Parse
{
    static class Unused
    {
    }
}

namespace Encog.ML.Prg.Opp
{
    static class Unused
    {
    }
}

namespace Encog.Util.Simple
{
    static class Unused
    {
    }
}

namespace Encog.Neural.Activation
{
    static class Unused
    {
    }
}
