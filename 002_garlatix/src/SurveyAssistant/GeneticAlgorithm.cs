/*
 * Searches for a low-cost way to give each row of a boolean matrix one true column, using a
 * genetic algorithm. Run builds a random first generation from the template and scores every
 * candidate with EvaluationFunction in each generation. It then hands the scores to
 * MakeNextGeneration, which sorts by score, keeps the 20 lowest and fills the rest with children
 * from MakeGene. After the last generation the lowest-scoring candidate is returned. All
 * randomness comes from one shared static generator.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace garlatix.SurveyAssistant
{
    public class GeneticAlgorithm
    {
        // One generator for every call, so calls within the same clock tick do not repeat a seed.
        private static readonly Random _rand = new Random();

        /// <summary>
        /// The private constructor leaves the static Run as the only way in.
        /// </summary>
        private GeneticAlgorithm()
        {
        }

        // 遺伝子の一覧は配列の順番に世代が進む
        public static bool[,] Run(uint generationNumber, uint numberPerGen, bool[,] gene, double[,] weight, bool[] changable)
        {
            // 初めの世代を作る
            var presentGene = MakeFirstGeneration(numberPerGen, gene, changable);

            // MakeNextGeneration sorts this array in place, but each generation overwrites every
            // entry before it is used, so the reordering does no harm.
            var presentEvaluation = new double[numberPerGen];

            // With generationNumber 0 the random first generation is ranked and returned directly.
            for (int generation = 0; generation < generationNumber; ++generation)
            {
                //全世代の評価を行う
                for (int i = 0; i < numberPerGen; ++i)
                {
                    presentEvaluation[i] = EvaluationFunction(weight, presentGene[i]);
                }

                presentGene = MakeNextGeneration(presentGene, presentEvaluation, changable);
            }

            // Lower scores are better; starting at MaxValue lets the first candidate always
            // replace it, and on a tie the earlier index is kept.
            var best = Double.MaxValue;
            int index = 0;
            for (int i = 0; i < numberPerGen; ++i)
            {
                var rate = EvaluationFunction(weight, presentGene[i]);

                if (best > rate)
                {
                    best = rate;
                    index = i;
                }
            }

            return presentGene[index];
        }

        /// <summary>
        /// Each candidate starts as a clone of the template; every row flagged in changable is
        /// cleared and given exactly one random true column, while other rows keep the template's
        /// values. changable needs one entry per row.
        /// </summary>
        private static bool[][,] MakeFirstGeneration(uint numberPerGen, bool[,] gene, bool[] changable)
        {
            var firstGenration = new bool[numberPerGen][,];

            for (int i = 0; i < numberPerGen; ++i)
            {
                firstGenration[i] = (bool[,])gene.Clone();
                for (int j = 0; j < firstGenration[i].GetLength(0); j++)
                {
                    if (!changable[j])
                        continue;

                    for (int k = 0; k < firstGenration[i].GetLength(1); k++)
                    {
                        firstGenration[i][j, k] = false;
                    }
                    // The upper bound of Next is exclusive, so any column from 0 to width-1 can be
                    // picked.
                    firstGenration[i][j, _rand.Next(0, firstGenration[i].GetLength(1))] = true;
                }
            }

            return firstGenration;
        }

        private static bool[][,] MakeNextGeneration(bool[][,] presentGene, double[] presentEvaluation, bool[] changable)
        {
            // The 20 lowest-scoring candidates pass unchanged to the next generation, so the
            // population needs at least 20 members.
            int justOldGene = 20;

            var nextGen = new bool[presentEvaluation.Length][,];
            var crossGene = new bool[presentEvaluation.Length - justOldGene][,];

            // Sorting with the scores as keys reorders both arrays in ascending score order, so
            // index 0 is the best candidate.
            Array.Sort(presentEvaluation, presentGene);

            Array.Copy(presentGene, 0, nextGen, 0, justOldGene);

            // 交叉して次の世代の遺伝子を作る
            crossGene = MakeGene(presentGene, presentGene.Length - justOldGene, changable);

            // Children fill the slots from 20 onward, so the population size stays the same; with
            // 50 members, 20 are kept and 30 are new.
            Array.Copy(crossGene, 0, nextGen, justOldGene, crossGene.Length);

            return nextGen;
        }

        /// <summary>
        /// Parents are drawn uniformly from the whole sorted population, including the carried-over
        /// candidates.
        /// </summary>
        private static bool[][,] MakeGene(bool[][,] parents, int childrenCount, bool[] changable)
        {
            var children = new bool[childrenCount][,];

            for (int count = 0; count < childrenCount; ++count)
            {
                // ランダムに遺伝子を選択してお互いの親を作る
                var parent1 = _rand.Next(0, parents.Length);
                var parent2 = _rand.Next(0, parents.Length);

                // Two draws of the same parent are rejected by stepping the counter back, so the
                // loop still produces childrenCount children.
                if (parent1 == parent2)
                {
                    count--;
                    continue;
                }

                var gene1 = parents[parent1];
                var gene2 = parents[parent2];
                // Fixed rows keep the parent's colours, which are the template's.
                var newGene = (bool[,])gene1.Clone();
                for (int i = 0; i < gene1.GetLength(0); ++i)
                {
                    if (!changable[i])
                        continue;

                    var colorColumns = new List<int>();

                    for (int j = 0; j < gene1.GetLength(1); ++j)
                    {
                        // Each parent's changeable row holds one colour, so the union has one or
                        // two true columns.
                        newGene[i, j] = gene1[i, j] || gene2[i, j];

                        if (newGene[i, j])
                            colorColumns.Add(j);
                    }
                    // When both parents chose the same colour, the child keeps it.
                    if (colorColumns.Count == 1)
                        continue;

                    // With two colours, one is cleared at random, so the child takes one parent's
                    // colour and still has exactly one per changeable row.
                    newGene[i, colorColumns[_rand.Next(0, colorColumns.Count)]] = false;
                }

                children[count] = newGene;
            }

            return children;
        }

        /// <summary>
        /// 思いつきの評価関数
        /// </summary>
        private static double EvaluationFunction(double[,] weight, bool[,] gene)
        {
            // Adds weight[i,j] for each pair i<j once for every column both rows set; rows 0 and 1
            // both on colour 3 with weight 0.25 add 0.25, and different colours add nothing. Only
            // the upper triangle of weight is read.
            var result = 0.0;

            for (int i = 0; i < weight.GetLength(0); ++i)
            {
                for (int j = i + 1; j < weight.GetLength(1); ++j)
                {
                    for (int k = 0; k < gene.GetLength(1); ++k)
                    {
                        result += Convert.ToDouble(gene[i, k])
                                * Convert.ToDouble(gene[j, k])
                                * weight[i, j];
                    }
                }
            }

            return result;
        }
    }
}
