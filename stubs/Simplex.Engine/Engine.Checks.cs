// Stand-in for the Simplex calculation service: the checks behind Engine.RunFoundationCodeCheck and the
// auto-design (formulas at the top of Engine.cs). Units inside: N, m, Pa; MPa only inside the concrete formulas.
using Ng.Foundation;
using Ng.Loading;
using Ng.Material;
using Ng.Reinf;
using Ng.Result.Control;
using Ng.Result.Foundation;
using Data = Ng.Project.Data;
using Layer = Ng.Reinf.Layer;

namespace Simplex.Engine
{
    public static partial class Engine
    {
        private const double ConcreteWeight = 25e3;

        /// <summary>The foundation of a project, read from its first structure's first element.</summary>
        private sealed class Fdn
        {
            public Data Data;
            public Ng.Element.Data Element;
            public bool IsLine;
            public double B, L, H, Bx, By, Ex, Ey, Fck, BaseLevel;
            public Ng.Soil.Data Soil;
            public List<(double Top, Ng.Material.Data Mtrl)> Strata;
            public List<(Group Grp, Layer Lay, double Fyk)> Bars = new List<(Group, Layer, double)>();
        }

        /// <summary>The design loads of one combination at the top of the foundation (N &lt; 0 is compression).</summary>
        private sealed class Comb
        {
            public LoadCombination Lc;
            public bool Sls;
            public double N, Hx, Hy, Mx, My, Sw;
        }

        /// <summary>One rebar group's geometry (m) in the foundation.</summary>
        private sealed class Bar
        {
            public bool XDir, Top;
            public double Phi, S, Cover, A, W, D, As, Rho;
        }

        /// <summary>Reads the foundation; returns the text of what cannot be checked, or null.</summary>
        private static string ReadFoundation(Data data, out Fdn f)
        {
            f = null;
            Ng.Structure.Data structure = data.Input?.Structures.FirstOrDefault();
            Ng.Element.Data element = structure?.Elements.FirstOrDefault();
            SimpleFoundation sf = element?.Foundation?.SimpleFoundation;
            FoundationGeometry g = sf?.Geometry;
            if (g == null || (g.PointFoundation?.Rectangle == null && g.LineFoundation == null))
            {
                return g?.PointFoundation?.Circle != null
                    ? "Code check: a circular point foundation cannot be checked; use a rectangular one."
                    : "Code check: the project has no foundation.";
            }
            f = new Fdn { Data = data, Element = element, IsLine = g.LineFoundation != null, H = g.Height, BaseLevel = g.Center?.Z ?? 0, Soil = structure.Soil };
            if (f.IsLine)
            {
                f.B = g.LineFoundation.Width;
                f.L = 1;
                f.Bx = g.LineFoundation.TopWidth;
                f.By = 1;
                f.Ex = g.LineFoundation.TopWidthEccentricity;
            }
            else
            {
                Rectangle r = g.PointFoundation.Rectangle;
                (f.B, f.L, f.Bx, f.By, f.Ex, f.Ey) = (r.Width, r.Length, r.TopWidth, r.TopLength, r.TopWidthEccentricity, r.TopLengthEccentricity);
            }
            if (f.B <= 0 || f.L <= 0 || f.H <= 0 || f.Bx <= 0 || f.By <= 0)
            {
                return "Code check: every foundation dimension must be greater than 0.";
            }
            if (structure.Loading == null || structure.Loading.Combinations.Count == 0)
            {
                return "Code check: the project has no load combination.";
            }
            f.Strata = Strata(f);
            if (f.Soil == null || (f.Soil.Simple == null && (f.Strata.Count == 0 || f.Strata.Any(x => x.Mtrl?.Soil == null))))
            {
                return "Code check: the project has no soil.";
            }
            Ng.Material.Data concrete = Material(data, sf.ConcreteParameters?.MtrlGuid, Mtrl.ConcreteRc2);
            f.Fck = Strength(concrete);
            if (f.Fck <= 0)
            {
                return $"Code check: unknown concrete strength of '{concrete?.Id?.Name}'.";
            }
            Ng.Reinf.Data rebars = sf.ConcreteParameters?.Rebars;
            foreach (Group grp in rebars?.Grps ?? Enumerable.Empty<Group>())
            {
                Layer lay = rebars.Lays.FirstOrDefault(x => x.GrpGuid == grp.Id?.Guid);
                Ng.Material.Data steel = Material(data, grp.MtrlGuid, Mtrl.SteelBars);
                double fyk = Strength(steel);
                if (lay == null || fyk <= 0)
                {
                    return $"Code check: rebar group {grp.Id?.Guid} has no layer or an unknown bar strength ('{steel?.Id?.Name}').";
                }
                // a line foundation has no cantilever along the wall: its bars along y are not checked
                if (!f.IsLine || Math.Abs(grp.Direction?.X ?? 0) >= Math.Abs(grp.Direction?.Y ?? 0))
                {
                    f.Bars.Add((grp, lay, fyk));
                }
            }
            return null;
        }

        /// <summary>The design loads of every combination, with the design values Value * Coeff * Gamma.</summary>
        private static List<Comb> ReadCombinations(Data data)
        {
            Ng.Loading.Data loading = data.Input.Structures[0].Loading;
            var combs = new List<Comb>();
            foreach (LoadCombination lc in loading.Combinations)
            {
                var c = new Comb { Lc = lc, Sls = IsSls(lc.Type) };
                foreach (Part part in lc.Parts)
                {
                    LoadCase lcase = loading.LoadCases.FirstOrDefault(x => x.Id?.Guid == part.CaseGuid);
                    if (lcase == null)
                    {
                        continue;
                    }
                    if (lcase.Id.Name == SelfWeightCase)
                    {
                        c.Sw += part.Coeff * part.Gamma;
                    }
                    foreach (Load load in lcase.Loads)
                    {
                        double v = load.Value * part.Coeff * part.Gamma;
                        Ng.Geometry.Vector3D dir = load.Direction ?? new Ng.Geometry.Vector3D();
                        if (load.Type == "Moment")
                        {
                            c.Mx += v * dir.X;
                            c.My += v * dir.Y;
                        }
                        else
                        {
                            c.Hx += v * dir.X;
                            c.Hy += v * dir.Y;
                            c.N += v * dir.Z;
                        }
                    }
                }
                combs.Add(c);
            }
            return combs;
        }

        /// <summary>Runs every check of every combination into a new output.</summary>
        private static Ng.Output.Data Compute(Fdn f, List<Comb> combs)
        {
            var output = new Ng.Output.Data();
            var summary = new DesignSummary();
            output.Foundation.Add(summary);
            var rc = new Dictionary<bool, Ng.Result.Concrete.DesignSummary>();
            foreach ((Group grp, Layer lay, double fyk) in f.Bars)
            {
                bool x = GetBar(f, grp, lay).XDir;
                if (!rc.ContainsKey(x))
                {
                    rc[x] = new Ng.Result.Concrete.DesignSummary
                    {
                        Guid = Guid.NewGuid().ToString(),
                        ElemGuid = f.Element.Id?.Guid ?? "",
                        Direction = new Ng.Geometry.Vector3D { X = x ? 1 : 0, Y = x ? 0 : 1 },
                    };
                }
            }
            output.Rc.AddRange(rc.OrderBy(x => !x.Key).Select(x => x.Value));
            foreach (Comb c in combs)
            {
                string name = c.Lc.Id?.Name ?? "";
                var fd = new Ng.Result.Foundation.Data();
                summary.Controls.AddRange(SoilChecks(f, c, name, fd));
                double pressure = Math.Abs(c.N) / (f.B * f.L);
                fd.ResultDssse = new RCDSSSE { SoilPressure = pressure, UpliftPressure = Math.Max(0, c.N) / (f.B * f.L) };
                if (f.Bars.Count == 0)
                {
                    summary.Controls.AddRange(Unreinforced(f, c, name, fd));
                }
                else
                {
                    foreach ((Group grp, Layer lay, double fyk) in f.Bars)
                    {
                        var detail = new DetailedFoundationDesign { GrpGuid = grp.Id?.Guid ?? "" };
                        fd.ResultDesign.Add(detail);
                        rc[GetBar(f, grp, lay).XDir].Controls.AddRange(GroupChecks(f, c, name, grp, lay, fyk, detail));
                    }
                    summary.Controls.AddRange(Punching(f, c, name, fd, out ControlData compression));
                    foreach (Ng.Result.Concrete.DesignSummary s in rc.Values)
                    {
                        s.Controls.Add(compression.Clone());
                    }
                }
                output.Lcombs.Add(new Ng.Output.LoadCombinationOutput
                {
                    LcombGuid = c.Lc.Id?.Guid ?? "",
                    ElementResults =
                    {
                        new Ng.Output.ElementResult
                        {
                            ElemGuid = f.Element.Id?.Guid ?? "",
                            Result = new Ng.Result.Element { Positions = { new Ng.Result.PositionResult { Foundation = fd } } }
                        }
                    }
                });
            }
            return output;
        }

        /// <summary>Uplift, overturn, bearing, sliding and settlement of one combination.</summary>
        private static List<ControlData> SoilChecks(Fdn f, Comb c, string name, Ng.Result.Foundation.Data fd)
        {
            double g = ConcreteWeight * f.B * f.L * f.H * c.Sw;
            double v = g - c.N;
            double ex = Util(Math.Abs(c.Mx + c.Hx * f.H + c.N * f.Ex), v);
            double ey = Util(Math.Abs(c.My + c.Hy * f.H + c.N * f.Ey), v);
            double b1 = Math.Max(0, f.B - 2 * ex);
            double l1 = Math.Max(0, f.L - 2 * ey);
            double q = Util(v, b1 * l1);
            double h = Math.Sqrt(c.Hx * c.Hx + c.Hy * c.Hy);
            var a = new DetailedFoundationAnalysis
            {
                SelfWeight = g, VerticalLoad = v, EccentricityX = ex, EccentricityY = ey,
                EffectiveWidth = b1, EffectiveLength = l1, BearingPressure = q, HorizontalLoad = h
            };
            fd.ResultAnalysis.Add(a);
            var controls = new List<ControlData>
            {
                Control("Uplift", name, Util(Math.Max(0, c.N), g), CtrlTypeFoundation.CtrlTypeUplift),
                Control("Overturn", name, Math.Max(Util(ex, f.B / 2), Util(ey, f.L / 2)), CtrlTypeFoundation.CtrlTypeOverturn)
            };
            Ng.Soil.Simple simple = f.Soil.Simple;
            Ng.Material.Data soil = simple == null ? StratumAt(f, f.BaseLevel) : null;
            a.BearingResistance = simple != null ? (c.Sls ? simple.SlsPressure : simple.UlsPressure) : BearingResistance(f, soil, b1, l1);
            a.SlidingResistance = simple != null ? Math.Max(0, v) * simple.Friction
                : soil.Type == Mtrl.SoilUnDrained ? soil.Soil.CuK * 1e3 * b1 * l1
                : Math.Max(0, v) * Math.Tan((soil.Type == Mtrl.SoilRock ? 35 : soil.Soil.PhiK) * Math.PI / 180);
            controls.Add(Control("Bearing", name, Util(q, a.BearingResistance), CtrlTypeFoundation.CtrlTypeBearing));
            controls.Add(Control("Sliding", name, Util(h, a.SlidingResistance), CtrlTypeFoundation.CtrlTypeSliding));
            Ng.Settings.SoilSettings settings = f.Data.Input.Settings?.SoilSettings;
            if (c.Sls && simple == null && settings != null && settings.CheckSettlement && Settlement(f, v, out double s))
            {
                a.Settlement = s;
                controls.Add(Control("Settlement", name, Util(s, settings.AbsoluteSettlement), CtrlTypeFoundation.CtrlTypeSettlement));
            }
            return controls;
        }

        /// <summary>Design bearing resistance (Pa) of the stratum at foundation level, EN 1997-1 Annex D.</summary>
        private static double BearingResistance(Fdn f, Ng.Material.Data soil, double b1, double l1)
        {
            SoilParameters p = soil.Soil ?? new SoilParameters();
            double b = Math.Min(b1, l1);
            double ratio = Math.Max(b1, l1) > 0 ? b / Math.Max(b1, l1) : 0;
            double q0 = Overburden(f);
            double undrained = ((Math.PI + 2) * p.CuK * 1e3 * (1 + 0.2 * ratio) + q0) / 1.4;
            if (soil.Type == Mtrl.SoilRock)
            {
                return p.RK * 1e3 / 1.4;
            }
            if (soil.Type == Mtrl.SoilUnDrained)
            {
                return undrained;
            }
            double phi = p.PhiK * Math.PI / 180;
            double gamma = (f.BaseLevel < f.Soil.Complex.GroundWaterLevel ? p.GammaEff : p.Gamma) * 1e3;
            double nq = Math.Exp(Math.PI * Math.Tan(phi)) * Math.Pow(Math.Tan(Math.PI / 4 + phi / 2), 2);
            double nc = phi > 0 ? (nq - 1) / Math.Tan(phi) : Math.PI + 2;
            double ng = 2 * (nq - 1) * Math.Tan(phi);
            double sq = 1 + ratio * Math.Sin(phi);
            double sc = phi > 0 ? (sq * nq - 1) / (nq - 1) : 1 + 0.2 * ratio;
            double sg = 1 - 0.3 * ratio;
            double drained = (p.CK * 1e3 * nc * sc + q0 * nq * sq + 0.5 * gamma * b * ng * sg) / 1.4;
            return soil.Type == Mtrl.SoilCombined ? Math.Min(drained, undrained) : drained;
        }

        /// <summary>Settlement (m) by the 1:2 method, slices of at most 0.05 m down to the depth limit; false without M0.</summary>
        private static bool Settlement(Fdn f, double v, out double s)
        {
            s = 0;
            double depth = f.BaseLevel - f.Soil.Complex.DepthLimit;
            int n = (int)Math.Ceiling(depth / 0.05);
            bool any = false;
            for (int i = 0; i < n; i++)
            {
                double dz = depth / n;
                double z = (i + 0.5) * dz;
                double m0 = (StratumAt(f, f.BaseLevel - z)?.Soil?.M0 ?? 0) * 1e3;
                if (m0 > 0)
                {
                    any = true;
                    s += dz * v / ((f.B + z) * (f.IsLine ? f.L : f.L + z)) / m0;
                }
            }
            return any;
        }

        /// <summary>Effective overburden (Pa) between the final ground level and the foundation base.</summary>
        private static double Overburden(Fdn f)
        {
            double top = f.Soil.FinalGroundLevel;
            double water = f.Soil.Complex.GroundWaterLevel;
            var levels = new List<double> { f.BaseLevel, top, water };
            levels.AddRange(f.Soil.Complex.Boreholes[0].StratumTopLevels);
            levels = levels.Where(z => z >= f.BaseLevel && z <= top).Distinct().OrderBy(z => z).ToList();
            double q0 = 0;
            for (int i = 1; i < levels.Count; i++)
            {
                double z = (levels[i - 1] + levels[i]) / 2;
                SoilParameters p = StratumAt(f, z)?.Soil ?? new SoilParameters();
                q0 += (z < water ? p.GammaEff : p.Gamma) * 1e3 * (levels[i] - levels[i - 1]);
            }
            return q0;
        }

        /// <summary>Moment, shear, anchorage and ("Sls*" types) stresses of one rebar group in one combination.</summary>
        private static List<ControlData> GroupChecks(Fdn f, Comb c, string name, Group grp, Layer lay, double fyk, DetailedFoundationDesign r)
        {
            Bar b = GetBar(f, grp, lay);
            string title = (b.XDir ? " x " : " y ") + (b.Top ? "top" : "bottom");
            double p = (b.Top ? Math.Max(0, c.N) : Math.Abs(c.N)) / (f.B * f.L);
            double m = p * b.W * b.A * b.A / 2;
            double mrd = b.As * fyk * 1e6 / 1.15 * 0.9 * b.D;
            double um = Util(m, mrd);
            double ved = p * b.W * Math.Max(0, b.A - b.D);
            double vrd = ShearStrength(f, b.D, b.Rho) * b.W * b.D;
            double lb = b.Phi / 4 * (um * fyk / 1.15) / (2.25 * 0.7 * 0.3 * Math.Pow(f.Fck, 2.0 / 3) / 1.5);
            (r.EffectiveDepth, r.Cantilever, r.Pressure, r.Moment, r.MomentResistance, r.SteelArea) = (b.D, b.A, p, m, mrd, b.As);
            (r.ShearForce, r.ShearResistance, r.AnchorageLength, r.AvailableLength) = (ved, vrd, lb, b.A - b.Cover);
            var controls = new List<ControlData>
            {
                Control("Moment" + title, name, um, b.Top ? ControlTypeConcrete.ControlTypeConcreteMomentneg : ControlTypeConcrete.ControlTypeConcreteMomentpos),
                Control("Shear" + title, name, Util(ved, vrd), ControlTypeConcrete.ControlTypeConcreteShear),
                Control("Anchorage" + title, name, Util(lb, b.A - b.Cover), b.Top ? ControlTypeConcrete.ControlTypeConcreteLbdTop : ControlTypeConcrete.ControlTypeConcreteLbdBottom)
            };
            if (c.Sls)
            {
                // stress limitation on the cracked elastic section, alpha_e = 15
                double ar = 15 * Util(b.As, b.W * b.D);
                double x = b.D * (Math.Sqrt(ar * ar + 2 * ar) - ar);
                double z = b.D - x / 3;
                controls.Add(Control("Steel stress" + title, name, Util(Util(m, b.As * z), 0.8 * fyk * 1e6), ControlTypeConcrete.SteelStress));
                controls.Add(Control("Concrete stress" + title, name, Util(Util(2 * m, b.W * x * z), 0.6 * f.Fck * 1e6), ControlTypeConcrete.ConcreteStress));
            }
            return controls;
        }

        /// <summary>Column compression (returned apart, for the Rc summaries) and punching at the column face and at 2d.</summary>
        private static List<ControlData> Punching(Fdn f, Comb c, string name, Ng.Result.Foundation.Data fd, out ControlData compression)
        {
            List<Bar> bars = f.Bars.Select(x => GetBar(f, x.Grp, x.Lay)).ToList();
            List<Bar> bottom = bars.Any(x => !x.Top) ? bars.Where(x => !x.Top).ToList() : bars;
            double d = bottom.Average(x => x.D);
            double n = Math.Abs(c.N);
            double fcd = f.Fck * 1e6 / 1.5;
            var r = new RCPunchingCheckConcreteCompression
            {
                CompressionStress = n / (f.Bx * f.By),
                Fcd = fcd,
                ColumnShearStress = Util(n, 2 * (f.Bx + f.By) * d),
                ColumnShearResistance = 0.4 * 0.6 * (1 - f.Fck / 250) * fcd
            };
            fd.ResultPunching = r;
            compression = Control("Compression stress", name, r.CompressionStress / fcd, ControlTypeConcrete.ControlTypeConcreteCompressionstress);
            var controls = new List<ControlData>
            {
                Control("Punching column", name, Util(r.ColumnShearStress, r.ColumnShearResistance), ControlTypeConcrete.ControlTypeConcretePunchingColumn)
            };
            if (!f.IsLine)
            {
                r.ControlPerimeter = 2 * (f.Bx + f.By) + 4 * Math.PI * d;
                double a1 = f.Bx * f.By + 2 * (f.Bx + f.By) * 2 * d + Math.PI * 4 * d * d;
                r.PerimeterShearStress = Util(n * Math.Max(0, 1 - a1 / (f.B * f.L)), r.ControlPerimeter * d);
                r.PerimeterShearResistance = ShearStrength(f, d, bottom.Average(x => x.Rho));
                controls.Add(Control("Punching perimeter", name, Util(r.PerimeterShearStress, r.PerimeterShearResistance), ControlTypeConcrete.ControlTypeConcretePunchingPerimeter));
            }
            return controls;
        }

        /// <summary>Plain concrete bending, per direction (x, and y for a point foundation).</summary>
        private static List<ControlData> Unreinforced(Fdn f, Comb c, string name, Ng.Result.Foundation.Data fd)
        {
            double fctm = f.Fck <= 50 ? 0.3 * Math.Pow(f.Fck, 2.0 / 3) : 2.12 * Math.Log(1 + (f.Fck + 8) / 10);
            double p = Math.Abs(c.N) / (f.B * f.L);
            var controls = new List<ControlData>();
            foreach (bool x in f.IsLine ? new[] { true } : new[] { true, false })
            {
                double a = Math.Max(0, x ? (f.B - f.Bx) / 2 : (f.L - f.By) / 2);
                double w = x ? f.L : f.B;
                var r = new RCUnreinforced { Moment = p * w * a * a / 2, Fctd = 0.7 * fctm * 1e6 / 1.5 };
                r.BendingStress = 6 * r.Moment / (w * f.H * f.H);
                if (fd.ResultUnreinforced == null || r.BendingStress > fd.ResultUnreinforced.BendingStress)
                {
                    fd.ResultUnreinforced = r;
                }
                controls.Add(Control(x ? "Unreinforced x" : "Unreinforced y", name, Util(r.BendingStress, r.Fctd), CtrlTypeFoundation.CtrlTypeUnreinforced));
            }
            return controls;
        }

        /// <summary>A rebar group's bar size, cantilever a, width w, effective depth d, steel area and ratio (m).</summary>
        private static Bar GetBar(Fdn f, Group grp, Layer lay)
        {
            var b = new Bar
            {
                XDir = Math.Abs(grp.Direction?.X ?? 0) >= Math.Abs(grp.Direction?.Y ?? 0),
                Top = lay.Zone == Zone.Top,
                Phi = grp.Diameter / 1000,
                S = lay.S / 1000
            };
            b.Cover = lay.D / 1000 - b.Phi / 2;
            b.A = Math.Max(0, b.XDir ? (f.B - f.Bx) / 2 : (f.L - f.By) / 2);
            b.W = b.XDir ? f.L : f.B;
            b.D = f.H - lay.D / 1000;
            b.As = b.S > 0 ? Math.PI * b.Phi * b.Phi / 4 * b.W / b.S : 0;
            b.Rho = Math.Min(0.02, Util(b.As, b.W * b.D));
            return b;
        }

        /// <summary>V_Rd,c per unit area (Pa): 0.12 k (100 rho fck)^(1/3).</summary>
        private static double ShearStrength(Fdn f, double d, double rho)
        {
            double k = d > 0 ? Math.Min(2, 1 + Math.Sqrt(0.2 / d)) : 2;
            return 0.12 * k * Math.Pow(100 * rho * f.Fck, 1.0 / 3) * 1e6;
        }

        /// <summary>The strata of the first borehole, top-down: (top level, material).</summary>
        private static List<(double Top, Ng.Material.Data Mtrl)> Strata(Fdn f)
        {
            Ng.Soil.Borehole hole = f.Soil?.Complex?.Boreholes.FirstOrDefault();
            return hole == null ? new List<(double, Ng.Material.Data)>()
                : hole.StratumTopLevels.Zip(hole.StratumMtrlGuids, (z, g) => (z, Material(f.Data, g, Mtrl.Unspecified))).ToList();
        }

        /// <summary>The stratum at level z: the lowest one whose top is at or above z (the first one above all tops).</summary>
        private static Ng.Material.Data StratumAt(Fdn f, double z)
        {
            return f.Strata.LastOrDefault(x => x.Top >= z).Mtrl ?? f.Strata.FirstOrDefault().Mtrl;
        }

        /// <summary>The material with that guid, else the first of that type.</summary>
        private static Ng.Material.Data Material(Data data, string guid, Mtrl type)
        {
            return data.Input.MtrlDb.FirstOrDefault(m => m.Id?.Guid == guid)
                ?? data.Input.MtrlDb.FirstOrDefault(m => type != Mtrl.Unspecified && m.Type == type);
        }

        /// <summary>The characteristic strength (MPa) in a material name: the first number ("C30/37" 30, "B500" 500), else 0.</summary>
        private static double Strength(Ng.Material.Data material)
        {
            string digits = new string((material?.Id?.Name ?? "").SkipWhile(ch => !char.IsDigit(ch)).TakeWhile(char.IsDigit).ToArray());
            return digits.Length > 0 ? double.Parse(digits) : 0;
        }

        private static bool IsSls(string type) => type != null && type.StartsWith("Sls", StringComparison.OrdinalIgnoreCase);

        /// <summary>a / b as a utilisation: 0 when a &lt;= 0, infinite when b &lt;= 0 &lt; a.</summary>
        private static double Util(double a, double b) => a <= 0 ? 0 : b > 0 ? a / b : double.PositiveInfinity;

        private static ControlData Control(string title, string lcName, double u, CtrlTypeFoundation type)
        {
            return new ControlData { Title = title, LcName = lcName, Utilization = u, FoundationType = new ControlTypeFoundation { Type = type } };
        }

        private static ControlData Control(string title, string lcName, double u, ControlTypeConcrete type)
        {
            return new ControlData { Title = title, LcName = lcName, Utilization = u, ConcreteType = type };
        }
    }
}
