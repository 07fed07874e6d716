/*
 * Holds sensor calibration data as a flat, indexed list of doubles (cConstantValues) and converts
 * it to and from two structured views: calibration rows of five values each (a temperature and
 * four coefficients), and a small neural network. Semicolon-separated CSV loaders feed both views.
 * cPolynomialCalibration.LoadPolynomialFile writes straight into a list. cNeuralNetworks is built
 * either from a folder of files or from a list, and ToConstantValues or
 * ToConstantValues_Old_Version flattens it back. The neural list has two layouts, a variable one
 * headed by the neuron count and a fixed 47-value one for ten neurons, and the list-based
 * constructor tells them apart; float.MinValue marks values never set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Lansavik.Controls.SensorConfiguration
{
    /// <summary>
    /// One slot of the flat calibration list; Index is the position the builders in this file
    /// assign, counted from 0.
    /// </summary>
    public class cConstantValue
    {
        /// <summary>
        /// Value starts at float.MinValue, the marker used throughout for a value never set, so
        /// LoadPolynomialFile can create empty slots before writing rows into them.
        /// </summary>
        public cConstantValue(int index)
        {
            Index = index;
            Value = float.MinValue;
        }
        public cConstantValue(int index, double value)
        {
            Index = index;
            Value = value;
        }
        public int Index { get; set; }
        public double Value { get; set; }
    }

    /// <summary>
    /// One calibration row. In a cConstantValues list each row takes five consecutive slots
    /// (temperature, then the four coefficients); Center is not among them and travels through the
    /// list's PolynomialCenter instead.
    /// </summary>
    public class cPolynomialCalibration
    {
        /// <summary>
        /// Fields missing from a CSV line keep float.MinValue; Index and Center are not set here,
        /// so Center starts at 0.
        /// </summary>
        public cPolynomialCalibration()
        {
            Temperature = float.MinValue;
            Coefficient0 = float.MinValue;
            Coefficient1 = float.MinValue;
            Coefficient2 = float.MinValue;
            Coefficient3 = float.MinValue;
        }
        public int Index { get; set; }
        public double Temperature { get; set; }
        public double Coefficient0 { get; set; }
        public double Coefficient1 { get; set; }
        public double Coefficient2 { get; set; }
        public double Coefficient3 { get; set; }
        public double Center { get; set; }

        /// <summary>
        /// Reads one row per line (temperature;c0;c1;c2;c3, optionally ;center), then clears the
        /// given list, creates five unset slots per counted line and writes each row into them
        /// through SetPolynomialCalibration. A missing file leaves the list cleared and empty.
        /// </summary>
        public static void LoadPolynomialFile(cConstantValues constantValues, string CSVFile)
        {
            double d;
            string line = "";
            string[] RetValues;
            int i;
            List<cPolynomialCalibration> polynoms = new List<cPolynomialCalibration>();
            cConstantValue constantValue;
            int nbrPolynoms = 0;
            i = 0;
            double center = 0;

            if (System.IO.File.Exists(CSVFile))
            {
                StreamReader parsefile = new StreamReader(CSVFile);
                while(parsefile.Peek()!= -1)
                {
                    line = parsefile.ReadLine();
                    RetValues = line.Split(';');
                    cPolynomialCalibration polynom = new cPolynomialCalibration();
                    polynom.Index = nbrPolynoms + 1;
                    // A line with fewer than five fields still becomes a row with every field
                    // unset and still counts toward the slot total.
                    if (RetValues.Length > 4)
                    {
                        if (cTools.DoubleTryParse(RetValues[0], out d))
                        {
                            polynom.Temperature = d;
                        }
                        if (cTools.DoubleTryParse(RetValues[1], out d))
                        {
                            polynom.Coefficient0 = d;
                        }
                        if (cTools.DoubleTryParse(RetValues[2], out d))
                        {
                            polynom.Coefficient1 = d;
                        }
                        if (cTools.DoubleTryParse(RetValues[3], out d))
                        {
                            polynom.Coefficient2 = d;
                        }
                        if (cTools.DoubleTryParse(RetValues[4], out d))
                        {
                            polynom.Coefficient3 = d;
                        }
                        // The sixth field is optional; only the center from the last line that has
                        // one survives, because the assignment after the loops overrides the
                        // per-row centers.
                        if (RetValues.Length > 5 && cTools.DoubleTryParse(RetValues[5], out d))
                        {
                            center = d;
                            polynom.Center = center;
                        }
                    }
                    polynoms.Add(polynom);
                    // Reading stops on the sixteenth line before nbrPolynoms is incremented, so
                    // sixteen lines give 15 slot groups (75 slots) and the sixteenth row is
                    // skipped by SetPolynomialCalibration because its Index 16 exceeds
                    // CalibrationCount 15. With fewer lines each line gets a group, e.g. 3 lines
                    // give 15 slots.
                    if (polynom.Index == 16)
                        break;
                    nbrPolynoms++;
                }
            }
            if (constantValues == null)
                constantValues = new cConstantValues();
            // The slots are rebuilt from scratch so CalibrationCount (Count / 5) equals
            // nbrPolynoms before any row is written; SetPolynomialCalibration ignores rows whose
            // Index exceeds it.
            constantValues.Clear();
            for( i = 0; i < nbrPolynoms * 5; i++)
            {
                constantValue = new cConstantValue(i);
                constantValues.Add(constantValue);
            }
            // Row n goes into slots 5(n-1) to 5(n-1)+4. Each call also sets PolynomialCenter to
            // that row's Center, which the line below then replaces.
            foreach(cPolynomialCalibration polynom in polynoms)
            {
                constantValues.SetPolynomialCalibration(polynom);
            }
            // The last parsed center wins, or 0 when no line had a sixth field.
            constantValues.PolynomialCenter = center;
        }
    }

    /// <summary>
    /// One neuron's four values. All start at float.MinValue so IsEmpty can tell a never-filled
    /// padding neuron from a real one.
    /// </summary>
    public class cNeural
    {
        public cNeural()
        {
            IB = float.MinValue;
            LW = float.MinValue;
            IW1 = float.MinValue;
            IW2 = float.MinValue;
        }
        public int Index { get; set; }
        public double IB { get; set; }
        public double LW { get; set; }
        public double IW1 { get; set; }
        public double IW2 { get; set; }

        /// <summary>
        /// True only when all four values still equal float.MinValue; the old-layout decoding uses
        /// this to drop trailing padding neurons.
        /// </summary>
        public bool IsEmpty()
        {
            if (IB == float.MinValue && LW == float.MinValue && IW1 == float.MinValue && IW2 == float.MinValue)
                return true;
            return false;
        }
    }

    /// <summary>
    /// Structured view of a neural network kept in a cConstantValues list: a single LB, four
    /// MinRangeIn values, two MinRangeOut values and NeuralCount neurons. It can be built from a
    /// list or from CSV files and flattened back in either layout.
    /// </summary>
    public class cNeuralNetworks
    {
        /// <summary>
        /// The fixed neuron count of the old layout: ten each of IB, IW1, IW2 and LW, plus LB, four
        /// MinRangeIn and two MinRangeOut values, giving 40 + 1 + 4 + 2 = 47 slots.
        /// </summary>
        public const int OldNeuralMax = 10;
        
        /// <summary>
        /// Upper bound on NeuralCount in the newer layout; a first value above it makes the
        /// constructor decode the list as old layout.
        /// </summary>
        public const int NeuralMax = 15;
        public const string NeuralCountFileName = "NbrNeurones.csv";
        public const string IBFileName = "IB.csv";
        public const string IWFileName = "IW.csv";
        public const string LBFileName = "LB.csv";
        public const string LWFileName = "LW.csv";
        public const string MinRangeInFileName = "MinRangeIn.csv";
        public const string MinRangeOutFileName = "MinRangeOut.csv";

        /// <summary>
        /// Decodes either layout. New: [0] count, [1] LB, [2..5] MinRangeIn, [6..7] MinRangeOut,
        /// then IB, LW, IW1, IW2 for each neuron. Old: IB 0-9, IW1 10-19, IW2 20-29, LB 30, LW
        /// 31-40, MinRangeIn 41-44, MinRangeOut 45-46.
        /// </summary>
        public cNeuralNetworks(cConstantValues constantValues)
        {
            bool OldVersion = false;
            // Any exception, such as indexing slot 0 of an empty list, is swallowed and leaves the
            // properties at their defaults: NeuralCount 0, arrays null.
            try
            {
                // A length of 47 can never be a valid new layout, since 4N + 8 = 47 has no
                // whole-number N, so it always selects the old decoding.
                if (constantValues.Count == 47)
                {
                    OldVersion = true;
                }
                else if (constantValues[0].Value > NeuralMax || constantValues[0].Value < 0)// NeuralCount out of range
                {
                    OldVersion = true;
                }
                else if ((int)constantValues[0].Value != constantValues[0].Value)// NeuralCount is not an integer
                {
                    OldVersion = true;
                }
                if (OldVersion == false)
                {
                    if (constantValues.Count() < 1)
                    {
                        NeuralCount = 0;
                        return;
                    }
                    // The checks above already rule out fractions and values outside 0..15, so
                    // here the count is only passed through, with 0 staying 0.
                    if (constantValues[0].Value < 1)//NeuralCount out of range
                        NeuralCount = 0;
                    else if (constantValues[0].Value > NeuralMax)
                        NeuralCount = NeuralMax;
                    else
                        NeuralCount = constantValues[0].Value;
                    // The length must match the count exactly. For example, 3 neurons need 3 * 4 +
                    // 8 = 20 values, with the last neuron at slots 16..19. A mismatch leaves
                    // NeuralCount 0 and Neurals, LB and the ranges unset.
                    if (constantValues.Count() != (int)(NeuralCount * 4 + 8))
                    {
                        NeuralCount = 0;
                        return;
                    }
                    LB = constantValues[1].Value;
                    MinRangeIn = new double[4]
                    {
                        constantValues[2].Value,
                        constantValues[3].Value,
                        constantValues[4].Value,
                        constantValues[5].Value
                    };
                    MinRangeOut = new double[2]
                    {
                        constantValues[6].Value,
                        constantValues[7].Value
                    };
                    Neurals = new cNeural[(int)NeuralCount];
                    for (int i = 0; i < NeuralCount; i++)
                    {
                        cNeural neural = new cNeural();
                        neural.Index = i;
                        // Neuron i starts at slot 8 + 4i, after the eight header values.
                        neural.IB = constantValues[8 + i * 4].Value;
                        neural.LW = constantValues[9 + i * 4].Value;
                        neural.IW1 = constantValues[10 + i * 4].Value;
                        neural.IW2 = constantValues[11 + i * 4].Value;
                        Neurals[i] = neural;
                    }
                }
                else // OldVersion = true
                {
                    // The old decoding is also chosen when the first value is out of range or
                    // fractional, so a short list of that kind ends here with no neurons.
                    if (constantValues.Count < 47) // not enough values
                    {
                        NeuralCount = 0;
                        return;
                    }
                    // All ten neurons are filled whatever they hold; the real count is recovered
                    // after the ranges are read.
                    Neurals = new cNeural[OldNeuralMax];
                    for (int i = 0; i < OldNeuralMax; i++)
                    {
                        Neurals[i] = new cNeural();
                        Neurals[i].Index = i;
                        Neurals[i].IB = constantValues[i].Value;
                    }
                    for (int i = OldNeuralMax; i < 2 * OldNeuralMax; i++)
                    {
                        Neurals[i - OldNeuralMax].IW1 = constantValues[i].Value;
                    }
                    for (int i = 2 * OldNeuralMax; i < 3 * OldNeuralMax; i++)
                    {
                        Neurals[i - 2 * OldNeuralMax].IW2 = constantValues[i].Value;
                    }
                    LB = constantValues[30].Value;
                    for (int i = 31; i < 31 + OldNeuralMax; i++)
                    {
                        Neurals[i - 31].LW = constantValues[i].Value;
                    }
                    MinRangeIn = new double[4];
                    for (int i = 41; i < 45; i++)
                    {
                        MinRangeIn[i - 41] = constantValues[i].Value;
                    }
                    MinRangeOut = new double[2];
                    for (int i = 45; i < 47; i++)
                    {
                        MinRangeOut[i - 45] = constantValues[i].Value;
                    }
                    int CountRef = OldNeuralMax;
                    // Trims trailing neurons whose four values are all unset. For example, neurons
                    // 8 to 10 all at float.MinValue give NeuralCount 7, while an empty neuron in
                    // the middle still counts.
                    while (CountRef > 0 && Neurals[CountRef - 1].IsEmpty())
                    {
                        CountRef--;
                    }
                    NeuralCount = CountRef;
                }
            }
            catch
            {

            }
        }
        
        /// <summary>
        /// Builds the network from the seven CSV files in CSVFolder, each path joined with a
        /// backslash. Each loader falls back to defaults when its file is missing, so an absent
        /// file gives placeholder values rather than an error.
        /// </summary>
        public cNeuralNetworks(string CSVFolder)
        {
            NeuralCount = LoadNeuralCountFile(CSVFolder);
            double[] ib = LoadIBFromFile(CSVFolder);
            double[][] iw = LoadIWFromFile(CSVFolder);
            LB = LoadLBFromFile(CSVFolder);
            double[] lw = LoadLWFromFile(CSVFolder);
            MinRangeIn = LoadMinRangeInFromFile(CSVFolder);
            MinRangeOut = LoadMinRangeOutFromFile(CSVFolder);

            // The stated count is cut down to the shortest of the three arrays so the loop below
            // stays in range. For example, count 15 with 12 IB values, 15 LW values and 10 IW rows
            // gives 10; GetLength(0) on the jagged array is its row count.
            if (ib.Length < NeuralCount || lw.Length < NeuralCount || iw.GetLength(0) < NeuralCount)
                NeuralCount = Math.Min(Math.Min(ib.Length, lw.Length), iw.GetLength(0));

            Neurals = new cNeural[(int)NeuralCount];
            for (int i = 0; i < NeuralCount; i++)
            {
                cNeural neural = new cNeural()
                {
                    Index = i,
                    IB = ib[i],
                    LW = lw[i],
                    IW1 = iw[i][0],
                    IW2 = iw[i][1]
                };
                Neurals[i] = neural;
            }
        }

        /// <summary>
        /// Flattens to the new layout, the one the list-based constructor decodes. MinRangeIn and
        /// MinRangeOut must be non-null; when they hold four and two values the result has 4 *
        /// NeuralCount + 8 slots.
        /// </summary>
        public cConstantValues ToConstantValues()
        {

            int index = 0;
            cConstantValues resultValues = new cConstantValues();
            resultValues.Clear();
            // NeuralCount goes into slot 0 as a double; the decoder reads the count back from
            // there.
            cConstantValue value = new cConstantValue(index, NeuralCount);
            resultValues.Add(value);
            index++;

            value = new cConstantValue(index, LB);
            resultValues.Add(value);
            index++;
            foreach (double d in MinRangeIn)
            {
                value = new cConstantValue(index, d);
                resultValues.Add(value);
                index++;
            }
            foreach (double d in MinRangeOut)
            {
                value = new cConstantValue(index, d);
                resultValues.Add(value);
                index++;
            }
            for (int i = 0; i < NeuralCount; i++)
            {
                value = new cConstantValue(index, Neurals[i].IB);
                resultValues.Add(value);
                index++;
                value = new cConstantValue(index, Neurals[i].LW);
                resultValues.Add(value);
                index++;
                value = new cConstantValue(index, Neurals[i].IW1);
                resultValues.Add(value);
                index++;
                value = new cConstantValue(index, Neurals[i].IW2);
                resultValues.Add(value);
                index++;
            }
            return resultValues;
        }
        /// <summary>
        /// Old version is fixe with 10 neurals meaning 47 values structure
        /// </summary>
        public cConstantValues ToConstantValues_Old_Version()
        {
            // Always writes ten entries per neuron field. Neurons at or beyond NeuralCount get
            // float.MinValue in all four fields so the decoder's trailing-empty trim recovers the
            // count, and neurons past the tenth are dropped.
            cConstantValues resultValues = new cConstantValues();
            cConstantValue value;
            int index = 0;
            resultValues.Clear();
            // 0... 9 ; neural 1 to 10 => Ib [1 to 10]
            for (int i = 0; i < OldNeuralMax; i++)
            {
                if (i < NeuralCount)
                    value = new cConstantValue(index, Neurals[i].IB);
                else
                    value = new cConstantValue(index, float.MinValue);
                resultValues.Add(value);
                index++;
            }
            // 10...19 ; Neural 1 to 10 => IW [1 to 10]
            for (int i = 0; i < OldNeuralMax; i++)
            {
                if (i < NeuralCount)
                    value = new cConstantValue(index, Neurals[i].IW1);
                else
                    value = new cConstantValue(index, float.MinValue);
                resultValues.Add(value);
                index++;
            }
            // 20...29 ; Neural 1 to 10 => IW2 [1 to 10]
            for (int i = 0; i < OldNeuralMax; i++)
            {
                if (i < NeuralCount)
                    value = new cConstantValue(index, Neurals[i].IW2);
                else
                    value = new cConstantValue(index, float.MinValue);
                resultValues.Add(value);
                index++;
            }
            // 30 ; neural permanent LB [1]
            value = new cConstantValue(index, LB);
            resultValues.Add(value);
            index++;
            // 31... 40 ; Neural 1 to 10 => LW [1 to 10]
            for (int i = 0; i < OldNeuralMax; i++)
            {
                if (i < NeuralCount)
                    value = new cConstantValue(index, Neurals[i].LW);
                else
                    value = new cConstantValue(index, float.MinValue);
                resultValues.Add(value);
                index++;
            }
            // The ranges land at 41..44 and 45..46, for 47 slots in all, only when the arrays hold
            // four and two values; other lengths change the layout.
            foreach (double d in MinRangeIn)
            {
                value = new cConstantValue(index, d);
                resultValues.Add(value);
                index++;
            }
            foreach (double d in MinRangeOut)
            {
                value = new cConstantValue(index, d);
                resultValues.Add(value);
                index++;
            }
            return resultValues;
        }
        /// <summary>
        /// Kept as a double because it is stored in slot 0 of the flat list; the code here casts it
        /// to int where it sizes or indexes arrays.
        /// </summary>
        public double NeuralCount { get; set; }
        public double LB { get; set; }
        public double[] MinRangeIn { get; set; }
        public double[] MinRangeOut { get; set; }
        public cNeural[] Neurals { get; set; }

        /// <summary>
        /// Index is 1-based, so 1 returns Neurals[0]. It returns null for 0, for a value above
        /// NeuralCount, or when the count is zero.
        /// </summary>
        public cNeural GetNeural(int Index)
        {
            if (NeuralCount == 0 || Index > NeuralCount || Index == 0)
                return null;
            return Neurals[Index - 1];
        }

        /// <summary>
        /// Reads the first field of the first line. A missing file gives NeuralMax (15) and an
        /// unparseable field gives 0; the folder constructor then trims the count to the data
        /// actually loaded.
        /// </summary>
        public static double LoadNeuralCountFile(string CSVFolder)
        {
            string line = "";
            string[] RetValues;
            StreamReader parsefile;
            double value = NeuralMax;
            if (System.IO.File.Exists(CSVFolder + "\\" + NeuralCountFileName))
            {
                parsefile = new StreamReader(CSVFolder + "\\" + NeuralCountFileName);
                line = parsefile.ReadLine();
                RetValues = line.Split(';');
                if (RetValues.Length > 0)
                {
                    if (!cTools.DoubleTryParse(RetValues[0], out value))
                        value = 0;
                }
            }
            return value;
        }
        /// <summary>
        /// Takes one IB per line from its first field. A line that fails to parse adds nothing, so
        /// later values move up one position. The counter check ends reading after the sixteenth
        /// line, when Count reaches 15.
        /// </summary>
        public static double[] LoadIBFromFile(string CSVFolder)
        {
            string line = "";
            string[] RetValues;
            StreamReader parsefile;
            double value;
            List<double> Values = new List<double>(NeuralMax);
            int Count = 0;

            if (System.IO.File.Exists(CSVFolder + "\\" + IBFileName))
            {
                parsefile = new StreamReader(CSVFolder + "\\" + IBFileName);
                while (parsefile.Peek() != -1)
                {
                    line = parsefile.ReadLine();

                    RetValues = line.Split(';');
                    if (RetValues.Length > 0 && cTools.DoubleTryParse(RetValues[0], out value))
                    {
                        Values.Add(value);
                    }
                    if (Count == NeuralMax)
                        break;
                    Count++;
                }
            }
            return Values.ToArray();
        }
        /// <summary>
        /// Takes one IW pair per line from its first two fields; a field that fails to parse stays
        /// float.MinValue, and a line with fewer than two fields adds no pair. Reading ends after
        /// the sixteenth line, as in LoadIBFromFile.
        /// </summary>
        public static double[][] LoadIWFromFile(string CSVFolder)
        {
            string line = "";
            string[] RetValues;
            StreamReader parsefile;
            double value;
            List<double[]> Values = new List<double[]>(NeuralMax);
            int Count = 0;

            if (System.IO.File.Exists(CSVFolder + "\\" + IWFileName))
            {
                parsefile = new StreamReader(CSVFolder + "\\" + IWFileName);
                while (parsefile.Peek() != -1)
                {
                    line = parsefile.ReadLine();

                    RetValues = line.Split(';');
                    if (RetValues.Length > 1)
                    {
                        double[] tempValues = new double[] { float.MinValue, float.MinValue };
                        if (cTools.DoubleTryParse(RetValues[0], out value))
                        {
                            tempValues[0] = value;
                        }
                        if (cTools.DoubleTryParse(RetValues[1], out value))
                        {
                            tempValues[1] = value;
                        }
                        Values.Add(tempValues);
                    }
                    if (Count == NeuralMax)
                        break;
                    Count++;
                }
            }
            return Values.ToArray();
        }

        /// <summary>
        /// A missing file gives float.MinValue (unset), while an unparseable first field gives 0.
        /// </summary>
        public static double LoadLBFromFile(string CSVFolder)
        {
            string line = "";
            string[] RetValues;
            StreamReader parsefile;
            double value = float.MinValue;
            if (System.IO.File.Exists(CSVFolder + "\\" + LBFileName))
            {
                parsefile = new StreamReader(CSVFolder + "\\" + LBFileName);
                line = parsefile.ReadLine();
                RetValues = line.Split(';');
                if (RetValues.Length > 0)
                {
                    if (!cTools.DoubleTryParse(RetValues[0], out value))
                        value = 0;
                }
            }
            return value;
        }
        
        /// <summary>
        /// Unlike IB and IW, all LW values come from one line, one per semicolon-separated field;
        /// only the first 16 fields are examined.
        /// </summary>
        public static double[] LoadLWFromFile(string CSVFolder)
        {
            string line = "";
            string[] RetValues;
            StreamReader parsefile;
            double value;
            List<double> Values = new List<double>(NeuralMax);
            int Count = 0;

            if (System.IO.File.Exists(CSVFolder + "\\" + LWFileName))
            {
                parsefile = new StreamReader(CSVFolder + "\\" + LWFileName);
                line = parsefile.ReadLine();
                RetValues = line.Split(';');
                foreach (string s in RetValues)
                {
                    if (cTools.DoubleTryParse(s, out value))
                    {
                        Values.Add(value);
                    }
                    if (Count == NeuralMax)
                        break;
                    Count++;
                }
            }
            return Values.ToArray();
        }

        public static double[] LoadMinRangeInFromFile(string CSVFolder)
        {
            string line = "";
            string[] RetValues;
            StreamReader parsefile;
            double value;
            double[] Values = new double[4];
            int Count;
            for (Count = 0; Count < 4; Count++)
            {
                Values[Count] = float.MinValue;
            }
                
            Count = 0;
            if (System.IO.File.Exists(CSVFolder + "\\" + MinRangeInFileName))
            {
                parsefile = new StreamReader(CSVFolder + "\\" + MinRangeInFileName);
                while (parsefile.Peek() != -1)
                {
                    line = parsefile.ReadLine();
                    RetValues = line.Split(';');
                    if (RetValues.Length > 1)
                    {
                        if (cTools.DoubleTryParse(RetValues[0], out value))
                        {
                            Values[Count] = value;
                        }
                        if (cTools.DoubleTryParse(RetValues[1], out value))
                        {
                            Values[Count + 2] = value;
                        }
                    }
                    // Stopping after the second line keeps Count + 2 inside the four-slot array.
                    if (Count == 1)
                        break;
                    Count++;
                }
            }
            return Values;
        }
        /// <summary>
        /// The first two fields of the first line become MinRangeOut[0] and [1]; a missing file or
        /// field leaves float.MinValue.
        /// </summary>
        public static double[] LoadMinRangeOutFromFile(string CSVFolder)
        {
            string line = "";
            string[] RetValues;
            StreamReader parsefile;
            double value;
            double[] Values = new double[2];
            Values[0] = Values[1] = float.MinValue;
            if (System.IO.File.Exists(CSVFolder + "\\" + MinRangeOutFileName))
            {
                parsefile = new StreamReader(CSVFolder + "\\" + MinRangeOutFileName);
                line = parsefile.ReadLine();
                RetValues = line.Split(';');
                if (RetValues.Length > 1)
                {

                    if (cTools.DoubleTryParse(RetValues[0], out value))
                    {
                        Values[0] = value;
                    }
                    if (cTools.DoubleTryParse(RetValues[1], out value))
                    {
                        Values[1] = value;
                    }
                }
            }
            return Values;
        }


    }

    /// <summary>
    /// The flat form shared by both views; the same slots are read as five-value calibration rows
    /// or as a neural layout, depending on the method called. PolynomialCenter lives outside the
    /// list, so AddRange, Values and the list constructor do not carry it.
    /// </summary>
    public class cConstantValues : List<cConstantValue>
    {
        public cConstantValues() : base()
        {

        }
        /// <summary>
        /// Each slot's Index is its position in the given list, counted from 0.
        /// </summary>
        public cConstantValues(List<double> values) : base()
        {
            for (int i = 0; i < values.Count();i++)
            {
                this.Add(new cConstantValue(i, values[i]));
            }
        }
        /// <summary>
        /// Builds a new list of the numbers on every read, so changing the result does not change
        /// the slots.
        /// </summary>
        public List<double> Values
        {
            get
            {
                List<double> results = new List<double>();
                foreach (cConstantValue value in this)
                {
                    results.Add(value.Value);
                }
                return results;
            }
        }
        /// <summary>
        /// Index is 1-based: row n reads slots 5(n-1) to 5(n-1)+4, so Index 3 reads slots 10..14.
        /// Returns null for 0, for an Index above CalibrationCount, or when the list holds fewer
        /// than five values.
        /// </summary>
        public cPolynomialCalibration GetPolynomialCalibration(int Index)
        {
            if (CalibrationCount == 0 || Index > CalibrationCount || Index == 0)
                return null;
            cPolynomialCalibration polynom = new cPolynomialCalibration()
            {
                Index = Index,
                Temperature = this[(Index - 1) * 5].Value,
                Coefficient0 = this[1 + (Index - 1) * 5].Value,
                Coefficient1 = this[2 + (Index - 1) * 5].Value,
                Coefficient2 = this[3 + (Index - 1) * 5].Value,
                Coefficient3 = this[4 + (Index - 1) * 5].Value,
                Center = PolynomialCenter
            };
            return polynom;
        }
        /// <summary>
        /// Writes a row into the same slots GetPolynomialCalibration reads, and returns without
        /// change for null rows or out-of-range indexes. It also overwrites PolynomialCenter, so
        /// the last row written sets the shared center.
        /// </summary>
        public void SetPolynomialCalibration(cPolynomialCalibration polynom)
        {
            if (CalibrationCount == 0 || polynom == null || polynom.Index > CalibrationCount || polynom.Index == 0)
                return;
            this[(polynom.Index - 1) * 5].Value = polynom.Temperature;
            this[1 + (polynom.Index - 1) * 5].Value = polynom.Coefficient0;
            this[2 + (polynom.Index - 1) * 5].Value = polynom.Coefficient1;
            this[3 + (polynom.Index - 1) * 5].Value = polynom.Coefficient2;
            this[4 + (polynom.Index - 1) * 5].Value = polynom.Coefficient3;
            this.PolynomialCenter = polynom.Center;
        }
        /// <summary>
        /// Integer division ignores trailing slots that do not fill a whole row, so 47 slots give 9
        /// rows.
        /// </summary>
        public int CalibrationCount { get { return this.Count / 5; } }
        public double PolynomialCenter { get; set; }
        public void LoadPolynomialFile(string CSVFile)
        {
            cPolynomialCalibration.LoadPolynomialFile(this, CSVFile);
        }
        /// <summary>
        /// Replaces the whole list with the network loaded from CSVFolder, in the old 47-value
        /// layout or the newer count-headed one.
        /// </summary>
        public void LoadNeuralNetworkFiles(string CSVFolder, bool old_Version)
        {
            cNeuralNetworks networks = new cNeuralNetworks(CSVFolder);
            this.Clear();
            if (old_Version)
                this.AddRange(networks.ToConstantValues_Old_Version());
            else
                this.AddRange(networks.ToConstantValues());
        }
        /// <summary>
        /// Decodes the current slots as a neural network; the constructor picks the layout, and a
        /// list whose length does not fit gives NeuralCount 0.
        /// </summary>
        public cNeuralNetworks GetNeuralNetworks()
        {
            return new cNeuralNetworks(this);
        }
    }
}
