/*
 * Gives display colours to SSIDs that are still white, so that SSIDs on interfering channels tend
 * to get different colours. CreateGraphColors picks the white entries and builds a symmetric
 * interference weight matrix from their channels. It then asks GeneticAlgorithm for a
 * node-by-colour matrix with a low summed weight of same-coloured pairs and turns each chosen
 * column into an RGB colour. Row i in every matrix refers to the i-th white entry, so the same
 * filtered list is passed to each step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace garlatix.SurveyAssistant
{
    public class GraphColorManager
    {
        /// <summary>
        /// The position of each name is its column index in the colour matrix; only the first 12
        /// names get a column, so RedPurple is never chosen.
        /// </summary>
        enum GrahColorType
        {
            White,
            Red,
            Orange,
            Yellow,
            Yellow_Green,
            Green,
            Blue_Green,
            LightBlue,
            Sky,
            Blue,
            Blue_Purple,
            Purple,
            RedPurple
        }

        /// <summary>
        /// The second argument passed to HSVColor is MIN_VALUE for most colours and half of
        /// MIN_SATURATION (0.5) for Sky, Blue and Blue_Purple.
        /// </summary>
        private const double MIN_VALUE = 0.7;
        private const double MIN_SATURATION = 1.0;

        private GraphColorManager()
        {
        }

        public static void CreateGraphColors(List<SsidData> ssidList)
        {
            // Only entries whose colour equals Colors.White exactly are coloured; any other entry
            // is left as it is.
            var uncolored = new List<SsidData>(ssidList.Where(ssid => ssid.DisplayColor == Colors.White));
            double[,] weight = CreateWeight(uncolored);
            var changable = new bool[uncolored.Count];
            for (int i = 0; i < uncolored.Count; ++i)
            {
                // Every entry in the filtered list is white, so every row is free for the
                // algorithm to change.
                changable[i] = (uncolored[i].DisplayColor == Colors.White);
            }

            var better = GetBestColor(uncolored.Count, weight, changable);

            CreateColor(better, uncolored);
        }

        private static double[,] CreateWeight(List<SsidData> ssidList)
        {
            int size = ssidList.Count;
            var weight = new double[size, size];
            for (int i = 0; i < size; ++i)
            {
                for (int j = 0; j < size; ++j)
                {
                    if (i == j)
                    {
                        weight[i, j] = 0;
                        continue;
                    }
                    // Row j is already filled because j < i, so copying keeps the matrix symmetric
                    // without computing the pair twice.
                    if (i > j)
                    {
                        weight[i, j] = weight[j, i];
                        continue;
                    }
                    if (ssidList[i].DisplayColor != Colors.White
                        && ssidList[j].DisplayColor != Colors.White)
                    {
                        weight[i, j] = 0;
                        continue;
                    }
                    // Channels up to 14 are treated as the 2.4 GHz band.
                    if (ssidList[i].Channel <= 14
                        && ssidList[j].Channel <= 14)
                    {
                        weight[i, j] = Create24GWeight(ssidList[i], ssidList[j]);
                        continue;
                    }
                    if (ssidList[i].Channel >= 36
                        && ssidList[j].Channel >= 36)
                    {
                        weight[i, j] = Create5GWeight(ssidList[i], ssidList[j]);
                        continue;
                    }
                    // Pairs in different bands, or with a channel from 15 to 35, do not interfere
                    // and weigh 0.
                    weight[i, j] = 0;
                }
            }
            return weight;
        }

        private static double Create24GWeight(SsidData node, SsidData target)
        {
            // Channels 1 and 6 give 1/(5+1)^2 = 1/36; equal channels give 1.
            return 1.0 / Math.Pow(Math.Abs(node.Channel - target.Channel) + 1, 2);
        }

        /// <summary>
        /// Uses the channel edges: each side is widened by ChannelWidth/20 channels toward the
        /// other. For node 40 at width 40 and target 36 at width 20, (40-2)-(36+1)+1 = 2, so the
        /// weight is 1/4. Edges that meet or overlap give 1, as equal channels do.
        /// </summary>
        private static double Create5GWeight(SsidData node, SsidData target)
        {
            if (node.Channel > target.Channel)
            {
                return 1.0 / Math.Pow(Math.Max(0, (node.Channel - node.ChannelWidth / 20) - (target.Channel + target.ChannelWidth / 20)) + 1, 2);
            }
            if (target.Channel > node.Channel)
            {
                return 1.0 / Math.Pow(Math.Max(0, (target.Channel - target.ChannelWidth / 20) - (node.Channel + node.ChannelWidth / 20)) + 1, 2);
            }
            // Equal channel numbers weigh 1 whatever their widths.
            return 1.0;
        }

        /// <summary>
        /// 彩色化アルゴリズムで最適な配色を創り出す
        /// 背景色の隣接関係よりweightを作り出す
        /// </summary>
        private static bool[,] GetBestColor(int nodeCount, double[,] weight, bool[] changable)
        {
            // Thirteen names minus one gives 12 colour columns.
            int colorCount = Enum.GetNames(typeof(GrahColorType)).Length - 1;
            var gene = new bool[nodeCount, colorCount];

            // Runs one generation of 50 candidates from an all-false template.
            return GeneticAlgorithm.Run(1, 50, gene, weight, changable);
        }

        /// <summary>
        /// 選別された遺伝子から色を作り出す
        /// </summary>
        private static void CreateColor(bool[,] color, List<SsidData> ssidList)
        {
            // HSV色空間から気分を決めて色と彩度と明度を決める
            var rand = new Random();

            // Row i of color must describe ssidList[i], which holds when both come from the same
            // filtered list.
            for (int i = 0; i < ssidList.Count; ++i)
            {
                if (ssidList[i].DisplayColor != Colors.White)
                    continue;

                for (int j = 0; j < color.GetLength(1); j++)
                {
                    if (!color[i, j])
                        continue;

                    HSVColor hsvColor;
                    switch (j)
                    {
                        case (int)GrahColorType.White:
                        case (int)GrahColorType.Red:
                        case (int)GrahColorType.Orange:
                        case (int)GrahColorType.Yellow:
                        case (int)GrahColorType.Yellow_Green:
                        case (int)GrahColorType.Green:
                        case (int)GrahColorType.Blue_Green:
                        case (int)GrahColorType.LightBlue:
                        case (int)GrahColorType.Purple:

                            // Next with equal bounds returns that bound, so the first argument is
                            // exactly (j*3+1)*10; for Orange (j=2) it is 70. The third argument
                            // falls in (0.7, 1.0].
                            hsvColor = new HSVColor(rand.Next((j * 3 + 1) * 10, (j * 3 + 1) * 10),
                                                        MIN_VALUE,
                                                        1.0 - rand.NextDouble() * (0.1 * 3));
                            ssidList[i].DisplayColor = hsvColor.ToRgb();
                            continue;
                        case (int)GrahColorType.Sky:
                        case (int)GrahColorType.Blue:
                        case (int)GrahColorType.Blue_Purple:
                            // Sky, Blue and Blue_Purple give 250, 280 and 310 as the first
                            // argument.
                            hsvColor = new HSVColor(rand.Next((j * 3 + 1) * 10, (j * 3 + 1) * 10),
                                                        MIN_SATURATION * 0.5,
                                                        1.0 - rand.NextDouble() * (0.1 * 3));
                            ssidList[i].DisplayColor = hsvColor.ToRgb();
                            continue;
                        default:
                            ssidList[i].DisplayColor = Colors.White;
                            continue;
                    }
                }
            }
        }
    }
}
