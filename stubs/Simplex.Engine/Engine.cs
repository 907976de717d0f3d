// Stand-in for the Simplex calculation service and its client library (Simplex.Engine.Engine): the real one is a
// web service reached with the signed-in access token. This replacement runs in-process and computes every result
// from the project's own data with plain textbook formulas (EN 1990, EN 1992-1-1, EN 1997-1 Annex D); an empty
// token is refused with the Error entry "server error: not authorised" and no results.
//
// Units: N, m, Pa (rebar sizes in the Ng data in mm, soil parameters in kN/m2, kN/m3, degrees).
// B width (x), L length (y; 1 m for a line foundation), H height, bx/by column (wall) size, ex/ey its eccentricity;
// N, Hx, Hy, Mx, My: sums of Value * Coeff * Gamma over the combination's parts (Force along x / y / z, Moment
// about x / y); G = 25 kN/m3 * B L H * (Coeff * Gamma of the "SW" part).
// - Gamma (UpdateGammaValues): user cases 1.0; "SW": 1.35 K_FI for "Uls*" types (K_FI 0.9/1.0/1.1 for
//   CC1/CC2/CC3), else 1.0. The swFactor stays the part's Coeff (G uses Coeff * Gamma once).
// - Soil: V = G - N; e_x = |Mx + Hx H + N ex| / V; e_y = |My + Hy H + N ey| / V; B' = B - 2 e_x; L' = L - 2 e_y.
//   Uplift max(0, N) / G; Overturn max(e_x / (B/2), e_y / (L/2)); Bearing q = V / (B' L') against the simple
//   soil's allowed ULS pressure ("Sls*" types: SLS pressure), or against the stratum at the base level:
//   drained (c Nc sc + q0 Nq sq + 0.5 g' B' Ng sg) / 1.4, Nq = e^(pi tan phi) tan^2(45 + phi/2),
//   Nc = (Nq - 1) cot phi, Ng = 2 (Nq - 1) tan phi, sq = 1 + (B'/L') sin phi, sc = (sq Nq - 1)/(Nq - 1),
//   sg = 1 - 0.3 B'/L'; undrained ((pi + 2) cu (1 + 0.2 B'/L') + q0) / 1.4; combined the smaller; rock Rk / 1.4.
//   Sliding sqrt(Hx^2 + Hy^2) against V friction (simple), V tan phi (drained, combined; rock phi = 35 deg),
//   cu B' L' (undrained). Settlement ("Sls*" types, complex soil, CheckSettlement): 1:2 method,
//   s = sum dz V / ((B + z)(L + z)) / M0 down to the depth limit, against AbsoluteSettlement.
// - Rc per rebar group: d = H - D (D = cover + phi/2); a = (B - bx)/2 (x bars), (L - by)/2 (y bars); w the side
//   across; p = |N| / (B L) (top bars: max(0, N) / (B L)); M = p w a^2 / 2; As = pi phi^2 / 4 w / s;
//   M_Rd = As fyk / 1.15 0.9 d (Momentpos bottom, Momentneg top); Shear p w (a - d) against
//   V_Rd,c = 0.12 k (100 rho fck)^(1/3) w d, k = min(2, 1 + sqrt(200 / d[mm])), rho = min(0.02, As / (w d));
//   LbdBottom / LbdTop: l_b,rqd = phi/4 (u_M fyk / 1.15) / (2.25 0.7 0.3 fck^(2/3) / 1.5) against a - cover.
//   "Sls*" types, same M, w, As, d (EN 1992-1-1 7.2, cracked section, alpha_e = 15): rho = As / (w d),
//   x = d (sqrt((alpha_e rho)^2 + 2 alpha_e rho) - alpha_e rho), z = d - x/3; SteelStress sigma_s = M / (As z)
//   against 0.8 fyk; ConcreteStress sigma_c = 2 M / (w x z) against 0.6 fck.
//   CompressionStress |N| / (bx by) against fcd = fck / 1.5; PunchingColumn |N| / (2 (bx + by) d) against
//   0.4 0.6 (1 - fck/250) fcd; PunchingPerimeter (point foundations) at 2d: u1 = 2 (bx + by) + 4 pi d,
//   |N| (1 - A1 / (B L)) / (u1 d) against 0.12 k (100 rho fck)^(1/3). Without rebars: Unreinforced
//   6 M / (w H^2) against fctd = 0.7 fctm / 1.5 (fctm EN 1992-1-1 Table 3.1). fck, fyk: the first number in
//   the material name (C30/37 -> 30 MPa, B500 -> 500 MPa).
// Where the formulas above leave it open (this replacement's choices):
// - Every check runs for every combination; Settlement and the stresses only for "Sls*" ones. A utilisation
//   with nothing to resist a positive action is infinite.
// - A circular point foundation is refused with an Error entry (it has no column size to check).
// - Input it cannot check (no foundation, a size <= 0, no combination, no soil, a strength not in a material
//   name) gives one Error entry "Code check: ..." and no results. The trailing bool arguments are not used.
// - B' in the bearing formulas is the smaller effective side; phi = 0 takes Nc = pi + 2, sc = 1 + 0.2 B'/L'; q0 is the weight of the strata between the final
//   ground level and the base (gamma_eff below ground water); the first stratum reaches up to the ground.
// - A line foundation spreads 1:2 only across the wall (L + z becomes L) and checks only its x bars.
// - Punching uses d and rho averaged over the bottom groups (all groups when none is at the bottom).
// - One Rc summary per bar direction present; CompressionStress goes into each; the punching and Unreinforced controls into the foundation
//   summary (where FoundationResults reads them).
// - Auto-design: a step <= 0, more than 1e6 size candidates or 1e4 spacings: "MSG_too_small_step_size". Rebars
//   are designed group by group against that group's moment, shear, anchorage and stresses; the cover is the request's
//   (Distances, by layer guid), else the layer's own; the group keeps its bar material.
// - RunFoundationDesign's log entries go into the returned copy and also into the Log of the data passed in
//   (the Design component reads them there).
using Google.Protobuf;
using Ng.Loading;
using Ng.Log;
using Ng.Result.Control;
using AutoDesign = Ng.EndPointArguments.AutoDesign;
using Data = Ng.Project.Data;
using Interval = Ng.EndPointArguments.Interval;

namespace Simplex.Engine
{
    /// <summary>
    /// Client of the Simplex calculation service (here: an in-process replacement computing the results itself).
    /// </summary>
    public static partial class Engine
    {
        private const string SelfWeightCase = "SW";

        /// <summary>
        /// Returns a copy of the project data with the partial factor (Gamma) of every combination part set.
        /// </summary>
        public static Data UpdateGammaValues(Data data, string token)
        {
            Data result = data.Clone();
            result.Log ??= new Log();
            if (string.IsNullOrEmpty(token))
            {
                result.Log.Entries.Add(Entry(LogType.Error, NotAuthorised));
                return result;
            }
            string cc = result.Input?.Settings?.CodeSettings?.ConsequenceClass;
            double kfi = cc == "CC1" ? 0.9 : cc == "CC3" ? 1.1 : 1.0;
            foreach (Ng.Loading.Data loading in result.Input?.Structures.Select(s => s.Loading).Where(l => l != null) ?? Enumerable.Empty<Ng.Loading.Data>())
            {
                foreach (LoadCombination lc in loading.Combinations)
                {
                    bool uls = lc.Type != null && lc.Type.StartsWith("Uls", StringComparison.OrdinalIgnoreCase);
                    foreach (Part part in lc.Parts)
                    {
                        bool sw = loading.LoadCases.Any(c => c.Id?.Guid == part.CaseGuid && c.Id.Name == SelfWeightCase);
                        part.Gamma = sw && uls ? 1.35 * kfi : 1.0;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns a copy of the project data whose Output holds the checks of every load combination and whose Log
        /// holds this call's messages.
        /// </summary>
        public static Data RunFoundationCodeCheck(Data data, string token, bool option1 = false, bool option2 = false)
        {
            Data result = data.Clone();
            result.Output = new Ng.Output.Data();
            result.Log = new Log();
            Fdn f = null;
            string error = string.IsNullOrEmpty(token) ? NotAuthorised : ReadFoundation(result, out f);
            if (error != null)
            {
                result.Log.Entries.Add(Entry(LogType.Error, error));
                return result;
            }
            List<Comb> combs = ReadCombinations(result);
            result.Output = Compute(f, combs);
            result.Log.Entries.Add(Entry(LogType.Info, $"Code check: {combs.Count} load combinations."));
            return result;
        }

        /// <summary>
        /// Auto-design: returns a copy of the project data with the smallest foundation size
        /// (designFoundationSize true) or the lightest reinforcement (false) that keeps the utilisations within the
        /// request's limit, and the checks of that design in its Output.
        /// </summary>
        public static Data RunFoundationDesign(Data data, AutoDesign autoDesign, string token, bool designFoundationSize, bool option1 = false, bool option2 = false)
        {
            Data result = data.Clone();
            result.Output = new Ng.Output.Data();
            result.Log = new Log();
            Fdn f = null;
            string error = string.IsNullOrEmpty(token) ? NotAuthorised : ReadFoundation(result, out f);
            if (error == null)
            {
                error = designFoundationSize ? DesignSize(result, f, autoDesign) : DesignRebars(result, f, autoDesign);
            }
            if (error != null)
            {
                result.Log.Entries.Add(Entry(LogType.Error, error));
            }
            data.Log ??= new Log();
            data.Log.Entries.AddRange(result.Log.Entries.Select(e => e.Clone()));
            return result;
        }

        /// <summary>
        /// Returns the ids of the Rc summaries of the bars in x (width) and y (length); Guid.Empty where there is none.
        /// </summary>
        public static (Guid, Guid) GetWidthLengthGuid(Data data, string elementGuid = null)
        {
            var rc = data.Output?.Rc.Where(s => elementGuid == null || s.ElemGuid == elementGuid).ToList() ?? new List<Ng.Result.Concrete.DesignSummary>();
            Guid Find(bool x) => Guid.TryParse(rc.FirstOrDefault(s => (x ? s.Direction?.X : s.Direction?.Y) == 1)?.Guid, out Guid g) ? g : Guid.Empty;
            return (Find(true), Find(false));
        }

        /// <summary>
        /// Returns the governing control (largest utilisation) of that type in the Rc summary with that id, or null.
        /// </summary>
        public static ControlData GetControlData(Data data, Guid summaryGuid, ControlTypeConcrete type)
        {
            return data.Output?.Rc.Where(s => s.Guid == summaryGuid.ToString()).SelectMany(s => s.Controls)
                .Where(c => c.ConcreteType == type).OrderByDescending(c => c.Utilization).FirstOrDefault();
        }

        /// <summary>
        /// Returns every control of the Rc summaries.
        /// </summary>
        public static List<ControlData> GetRcControlDatas(Data data)
        {
            return data.Output?.Rc.SelectMany(s => s.Controls).ToList() ?? new List<ControlData>();
        }

        /// <summary>
        /// Returns every control of the foundation summaries.
        /// </summary>
        public static List<ControlData> GetFoundationControlDatas(Data data)
        {
            return data.Output?.Foundation.SelectMany(s => s.Controls).ToList() ?? new List<ControlData>();
        }

        /// <summary>
        /// True when the project's foundation has rebar groups.
        /// </summary>
        public static bool ContainRebars(Data data)
        {
            return FirstFoundation(data)?.ConcreteParameters?.Rebars?.Grps.Count > 0;
        }

        /// <summary>
        /// True when the project's foundation is a line foundation.
        /// </summary>
        public static bool ContainLineFoundation(Data data)
        {
            return FirstFoundation(data)?.Geometry?.LineFoundation != null;
        }

        /// <summary>
        /// Returns the load combination with that name; throws when there is none.
        /// </summary>
        public static LoadCombination GetLoadCombinationByName(Data data, string name)
        {
            return data.Input?.Structures.Where(s => s.Loading != null).SelectMany(s => s.Loading.Combinations).FirstOrDefault(c => c.Id?.Name == name)
                ?? throw new ArgumentException($"Load combination '{name}' not found.");
        }

        /// <summary>
        /// Returns the cover, spacing and side cover (mm) of every rebar layer of the project's foundation.
        /// </summary>
        public static List<StruOM.Calculate.CoverAndSpace> GetCoverAndSpaces(StruOM.Project project)
        {
            return project?.Model?.Structure?.Reinforcement?.Rebars.Select(r => r.Layer).Where(l => l != null)
                .Select(l => new StruOM.Calculate.CoverAndSpace(l.Id.Guid, l.Zone, l.ConcreteCover, l.Spacing, l.SideCover)).ToList()
                ?? new List<StruOM.Calculate.CoverAndSpace>();
        }

        /// <summary>
        /// Reads a front-end project from its protobuf JSON form; unknown fields are ignored.
        /// </summary>
        public static Ng.Frontend.Foundation.Project FrontendFoundationJson2Message(string json)
        {
            return new JsonParser(JsonParser.Settings.Default.WithIgnoreUnknownFields(true)).Parse<Ng.Frontend.Foundation.Project>(json);
        }

        private const string NotAuthorised = "server error: not authorised";

        private static LogEntry Entry(LogType type, string text) => new LogEntry { Type = type, Text = text };

        private static Ng.Foundation.SimpleFoundation FirstFoundation(Data data)
        {
            return data.Input?.Structures.FirstOrDefault()?.Elements.FirstOrDefault()?.Foundation?.SimpleFoundation;
        }

        /// <summary>Sizes by increasing concrete volume; the first within the limit is written into the geometry.</summary>
        private static string DesignSize(Data work, Fdn f, AutoDesign ad)
        {
            List<double> widths = Steps(ad.Width, 1000), heights = Steps(ad.Height, 1000);
            List<double> lengths = f.IsLine ? new List<double> { 1 } : ad.LengthWidthRatio == 1 ? new List<double> { 0 } : Steps(ad.Length, 1000);
            if (widths == null || heights == null || lengths == null || (double)widths.Count * lengths.Count * heights.Count > 1e6)
            {
                return "MSG_too_small_step_size";
            }
            List<Comb> combs = ReadCombinations(work);
            var sizes = from b in widths from l in lengths from h in heights select (B: b, L: l == 0 ? b : l, H: h);
            foreach (var size in sizes.Where(x => x.B > 0 && x.L > 0 && x.H > 0).OrderBy(x => x.B * x.L * x.H))
            {
                (f.B, f.L, f.H) = size;
                Ng.Output.Data output = Compute(f, combs);
                double u = output.Foundation.SelectMany(s => s.Controls).Concat(output.Rc.SelectMany(s => s.Controls))
                    .Where(c => c.FoundationType?.Type != CtrlTypeFoundation.Area).Select(c => c.Utilization).DefaultIfEmpty(0).Max();
                if (u <= ad.UtilisationLimit)
                {
                    Ng.Foundation.FoundationGeometry g = f.Element.Foundation.SimpleFoundation.Geometry;
                    g.Height = size.H;
                    if (f.IsLine)
                    {
                        g.LineFoundation.Width = size.B;
                    }
                    else
                    {
                        (g.PointFoundation.Rectangle.Width, g.PointFoundation.Rectangle.Length) = (size.B, size.L);
                    }
                    work.Output = output;
                    work.Log.Entries.Add(Entry(LogType.Info, $"AutoDesign: B = {size.B} m, L = {(f.IsLine ? "-" : size.L + " m")}, H = {size.H} m, largest utilisation {u:P1}."));
                    return null;
                }
            }
            return NotFound(ad, f);
        }

        /// <summary>Per rebar group, diameters x spacings by increasing steel area; the first within the limit is kept.</summary>
        private static string DesignRebars(Data work, Fdn f, AutoDesign ad)
        {
            List<double> spacings = Steps(ad.SpacingLimits, 1e4);
            if (spacings == null)
            {
                return "MSG_too_small_step_size";
            }
            if (f.Bars.Count == 0)
            {
                return $"AutoDesign: the foundation has no reinforcement to design (element {f.Element.Id?.Guid}).";
            }
            List<Comb> combs = ReadCombinations(work);
            var candidates = (from dia in ad.RnfrDia from s in spacings where s > 0 select (Dia: (double)dia, S: s)).OrderBy(x => x.Dia * x.Dia / x.S).ToList();
            foreach ((Ng.Reinf.Group grp, Ng.Reinf.Layer lay, double fyk) in f.Bars)
            {
                (double dia0, double s0, double d0) = (grp.Diameter, lay.S, lay.D);
                double cover = ad.Distances.FirstOrDefault(x => x.LayerGuid == lay.Id?.Guid)?.ConcreteCover ?? lay.D - grp.Diameter / 2.0;
                bool found = false;
                foreach ((double dia, double s) in candidates)
                {
                    (grp.Diameter, lay.S, lay.D) = (dia, s, cover + dia / 2.0);
                    double u = combs.SelectMany(c => GroupChecks(f, c, "", grp, lay, fyk, new Ng.Result.Foundation.DetailedFoundationDesign())).Max(x => x.Utilization);
                    if (u <= ad.UtilisationLimit)
                    {
                        found = true;
                        work.Log.Entries.Add(Entry(LogType.Info, $"AutoDesign: {lay.Id?.Name}: {dia} mm bars at {s} mm, largest utilisation {u:P1}."));
                        break;
                    }
                }
                if (!found)
                {
                    (grp.Diameter, lay.S, lay.D) = (dia0, s0, d0);
                    return NotFound(ad, f);
                }
            }
            work.Output = Compute(f, combs);
            return null;
        }

        private static string NotFound(AutoDesign ad, Fdn f)
        {
            string guid = string.IsNullOrEmpty(ad.ElementGuid) ? f.Element.Id?.Guid : ad.ElementGuid;
            return $"AutoDesign, Could not find a foundation that fulfills the requirements for element {guid}";
        }

        /// <summary>Min..Max by Step; null when the step is not positive or gives more than max values.</summary>
        private static List<double> Steps(Interval interval, double max)
        {
            if (interval == null || interval.Step <= 0 || (interval.Max - interval.Min) / interval.Step + 1 > max)
            {
                return null;
            }
            int n = (int)Math.Floor((interval.Max - interval.Min) / interval.Step + 1e-9);
            return Enumerable.Range(0, Math.Max(0, n + 1)).Select(i => Math.Round(interval.Min + i * interval.Step, 6)).ToList();
        }
    }
}
