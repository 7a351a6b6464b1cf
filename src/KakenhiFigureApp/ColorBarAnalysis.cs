/*
 * Fits three regression models on pixel colours. Two of them map an RGB value to its horizontal
 * and vertical position on a colour-bar image. The third scores a pixel as coloured (+1) or grey
 * (-1). Callers first feed samples with AddColorBar, AddBmode and AddColor, which append to the
 * training lists inside the three LeastSquare instances. They then call Study to fit all three,
 * and only after that query GetXPercent, GetYPercent and IsColor. LeastSquare builds
 * normal-equation sums from its ElementCalc basis functions and predicts with a weighted sum of
 * those same functions.
 */
using ElleTia.Framework.Common;
using System;
using System.Collections.Generic;

namespace KakenhiFigureApp
{
    public class ColorBarAnalysis
    {
        /// <summary>
        /// TrainerX and TrainerY share one basis list and receive the same input arrays; they
        /// differ only in their targets.
        /// </summary>
        LeastSquare TrainerX;
        LeastSquare TrainerY;

        /// <summary>
        /// Uses only the three channel-difference terms plus a constant, so it responds to how far
        /// apart the channels are, not to brightness.
        /// </summary>
        LeastSquare TrainerCol;
        public ColorBarAnalysis()
        {
            // A twelve-term basis: linear terms, squares, two cross products, squared pairwise
            // channel differences, and a constant bias last.
            var func = new List<Func<float[], float>>();
            func.Add(vec => vec[0]);
            func.Add(vec => vec[1]);
            func.Add(vec => vec[2]);
            func.Add(vec => vec[0] * vec[0]);
            func.Add(vec => vec[1] * vec[1]);
            func.Add(vec => vec[2] * vec[2]);

            func.Add(vec => vec[0] * vec[1]);
            func.Add(vec => vec[1] * vec[2]);
            func.Add(vec => (vec[1] - vec[0]) * (vec[1] - vec[0]));
            func.Add(vec => (vec[2] - vec[1]) * (vec[2] - vec[1]));
            func.Add(vec => (vec[0] - vec[2]) * (vec[0] - vec[2]));

            func.Add(vec => 1);

            TrainerY = new LeastSquare()
            {
                ElementCalc = func
            };

            TrainerX = new LeastSquare()
            {
                ElementCalc = func
            };

            var func2 = new List<Func<float[], float>>();
            func2.Add(vec => (vec[1] - vec[0]) * (vec[1] - vec[0]));
            func2.Add(vec => (vec[2] - vec[1]) * (vec[2] - vec[1]));
            func2.Add(vec => (vec[0] - vec[2]) * (vec[0] - vec[2]));

            func2.Add(vec => 1);

            TrainerCol = new LeastSquare()
            {
                ElementCalc = func2
            };
        }

        /// <summary>
        /// Each bar pixel is labelled with its normalised column and row, so a horizontal bar
        /// trains X and a vertical bar trains Y. The g and b arrays must be at least as large as r,
        /// since r sets the loop bounds.
        /// </summary>
        public void AddColorBar(byte[,] r, byte[,] g, byte[,] b, bool setBW = true)
        {
            var hei = r.GetLength(0);
            var wid = r.GetLength(1);

            for (int ih = 0; ih < hei; ih++)
            {
                for (int iw = 0; iw < wid; iw++)
                {
                    var input = new float[]
                    {
                        r[ih, iw],
                        g[ih, iw],
                        b[ih, iw]
                    };

                    // This maps position to a fraction from 0 to 1. For example, iw = 3 with wid =
                    // 7 gives 3/6 = 0.5.
                    var ansX = (float)iw / (wid-1);
                    var ansY = (float)ih / (hei-1);

                    TrainerX.TrainingInput.Add(input);
                    TrainerY.TrainingInput.Add(input);

                    TrainerX.TrainingAns.Add(ansX);
                    TrainerY.TrainingAns.Add(ansY);
                }
            }

            // Grey inputs 0 to 254 are tied to 0.5, so neutral pixels predict mid-bar for both
            // axes.
            if (setBW == true)
            {
                for (int ic = 0; ic < 255; ic++)
                {
                    TrainerX.TrainingInput.Add(new float[]
                        {
                            ic,
                            ic,
                            ic
                        });
                    TrainerY.TrainingInput.Add(new float[]
                        {
                            ic,
                            ic,
                            ic
                        });

                    TrainerX.TrainingAns.Add(0.5f);
                    TrainerY.TrainingAns.Add(0.5f);
                }
            }

            // The same grey ramp is labelled -1 for the colour score. For (100,100,100) every
            // difference term in func2 is 0, so only the bias term sees these samples, pulling the
            // bias toward -1.
            if (setBW == true)
            {
                for (int ic = 0; ic < 255; ic++)
                {
                    TrainerCol.TrainingInput.Add(new float[]
                        {
                            ic,
                            ic,
                            ic
                        });

                    TrainerCol.TrainingAns.Add(-1);
                }
            }
        }

        /// <summary>
        /// Every pixel of this image is labelled mid-bar for X and Y and -1 for the colour score.
        /// </summary>
        public void AddBmode(byte[,] r, byte[,] g, byte[,] b)
        {
            var hei = r.GetLength(0);
            var wid = r.GetLength(1);

            for (int ih = 0; ih < hei; ih++)
            {
                for (int iw = 0; iw < wid; iw++)
                {
                    var input = new float[]
                    {
                        r[ih, iw],
                        g[ih, iw],
                        b[ih, iw]
                    };

                    TrainerX.TrainingInput.Add(input);
                    TrainerX.TrainingAns.Add(0.5f);

                    TrainerY.TrainingInput.Add(input);
                    TrainerY.TrainingAns.Add(0.5f);

                    TrainerCol.TrainingInput.Add(input);
                    TrainerCol.TrainingAns.Add(-1);
                }
            }
        }

        /// <summary>
        /// Labels every pixel +1 for the colour score only; X and Y get no samples here.
        /// </summary>
        public void AddColor(byte[,] r, byte[,] g, byte[,] b)
        {
            var hei = r.GetLength(0);
            var wid = r.GetLength(1);

            for (int ih = 0; ih < hei; ih++)
            {
                for (int iw = 0; iw < wid; iw++)
                {
                    var input = new float[]
                    {
                        r[ih, iw],
                        g[ih, iw],
                        b[ih, iw]
                    };

                    TrainerCol.TrainingInput.Add(input);
                    TrainerCol.TrainingAns.Add(1);
                }
            }
        }

        /// <summary>
        /// Must run after all samples are added and before any query, because Guess reads the
        /// Thetas that Study sets.
        /// </summary>
        public void Study()
        {
            TrainerX.Study();
            TrainerY.Study();
            TrainerCol.Study();
        }

        public float GetXPercent(byte r, byte g, byte b)
        {
            return TrainerX.Guess(new float[] { r, g, b });
        }

        public float GetYPercent(byte r, byte g, byte b)
        {
            return TrainerY.Guess(new float[] { r, g, b });
        }

        /// <summary>
        /// Returns a continuous score rather than a bool: values near +1 resemble AddColor samples,
        /// and values near -1 resemble grey samples.
        /// </summary>
        public float IsColor(byte r, byte g, byte b)
        {
            return TrainerCol.Guess(new float[] { r, g, b });
        }
    }

    /// <summary>
    /// The prediction is the sum of Thetas[i] times ElementCalc[i](input), so Thetas must line up
    /// index by index with ElementCalc.
    /// </summary>
    public class LeastSquare
    {
        /// <summary>
        /// TrainingInput and TrainingAns are parallel lists: entry i of each belongs to the same
        /// sample.
        /// </summary>
        public List<float[]> TrainingInput = new List<float[]>();
        public List<float> TrainingAns = new List<float>();
        public List<Func<float[], float>> ElementCalc;
        public float[] Thetas;

        public void Study()
        {
            var prm = ElementCalc.Count;
            // l[i,j] sums basis i times basis j over all samples, giving a symmetric prm by prm
            // matrix. Building it evaluates the basis prm squared times for each sample.
            var l = new float[prm, prm];
            for (int ip = 0; ip < prm; ip++)
            {
                for (int ip2 = 0; ip2 < prm; ip2++)
                {
                    var lip = 0f;
                    foreach (var inp in TrainingInput)
                    {
                        lip += ElementCalc[ip].Invoke(inp) * ElementCalc[ip2].Invoke(inp);
                    }
                    l[ip, ip2] = lip;
                }
            }

            // r[i] sums basis i times the target over all samples.
            var r = new float[prm];
            for (int ip = 0; ip < prm; ip++)
            {
                var rip = 0f;
                for (int it = 0; it < TrainingInput.Count; it++)
                {
                    rip += ElementCalc[ip].Invoke(TrainingInput[it]) * TrainingAns[it];
                }
                r[ip] = rip;
            }

            // l must be invertible. Training TrainerCol on grey samples alone would leave its
            // three difference rows and columns all zero.
            var L = LinearAlgebra.Inverse(l);
            Thetas = LinearAlgebra.MultiMatrix(L, r);

        }

        /// <summary>
        /// For TrainerCol on a grey pixel, every difference term is 0, so the result is just the
        /// bias weight.
        /// </summary>
        public float Guess(float[] vec)
        {
            float guess = 0;
            for (int ip = 0; ip < ElementCalc.Count; ip++)
            {
                guess += Thetas[ip] * ElementCalc[ip].Invoke(vec);
            }
            return guess;
        }
    }
}
