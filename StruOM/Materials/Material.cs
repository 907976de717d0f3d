using System.Drawing;
using System.Text.RegularExpressions;

namespace StruOM.Materials
{
    /// <summary>
    /// Kinds of material (rebar steel = SteelBars); numbers = Ng.Material.Mtrl.
    /// </summary>
    public enum MaterialType
    {
        Undefined = 0,
        Concrete = 1,
        SteelBars = 2,
        SoilDrained = 3,
        SoilUnDrained = 4,
        SoilCombined = 5,
        SoilRock = 6,
    }

    /// <summary>
    /// A material: concrete (named by strength class, e.g. "C30/37"), rebar steel (e.g. "B500") or a soil.
    /// Soil values in kN/m2, kN/m3 and degrees, as entered.
    /// </summary>
    public class Material : IdElement
    {
        public static readonly Material C12_15 = Concrete("C12/15");
        public static readonly Material C16_20 = Concrete("C16/20");
        public static readonly Material C20_25 = Concrete("C20/25");
        public static readonly Material C25_30 = Concrete("C25/30");
        public static readonly Material C28_35 = Concrete("C28/35");
        public static readonly Material C30_37 = Concrete("C30/37");
        public static readonly Material C32_40 = Concrete("C32/40");
        public static readonly Material C35_45 = Concrete("C35/45");
        public static readonly Material C40_50 = Concrete("C40/50");
        public static readonly Material C45_55 = Concrete("C45/55");
        public static readonly Material C50_60 = Concrete("C50/60");
        public static readonly Material C54_65 = Concrete("C54/65");
        public static readonly Material C55_67 = Concrete("C55/67");
        public static readonly Material C58_70 = Concrete("C58/70");
        public static readonly Material C60_75 = Concrete("C60/75");
        public static readonly Material C70_85 = Concrete("C70/85");
        public static readonly Material C80_95 = Concrete("C80/95");
        public static readonly Material C90_105 = Concrete("C90/105");

        public static readonly Material B500 = Steel("B500");
        public static readonly Material B500A = Steel("B500A");
        public static readonly Material B500B = Steel("B500B");
        public static readonly Material B500C = Steel("B500C");
        public static readonly Material B500K = Steel("B500K");
        public static readonly Material B600KX = Steel("B600KX");
        public static readonly Material B700K = Steel("B700K");
        public static readonly Material N = Steel("N");
        public static readonly Material K = Steel("K");
        public static readonly Material Y = Steel("Y");
        public static readonly Material Z = Steel("Z");
        public static readonly Material R = Steel("R");
        public static readonly Material _250 = Steel("250");
        public static readonly Material _420 = Steel("420");
        public static readonly Material G250 = Steel("G250");
        public static readonly Material Ks600 = Steel("Ks600");
        public static readonly Material Ps500 = Steel("Ps500");
        public static readonly Material A500HW = Steel("A500HW");
        public static readonly Material A700HW = Steel("A700HW");
        public static readonly Material S235JRG2 = Steel("S235JRG2");
        public static readonly Material Ss260 = Steel("Ss260");

        // Yield strength taken for a bar name without digits [MPa] (that of B500).
        private const double DefaultRebarYieldStrength = 500;

        // kg CO2 per m3 of concrete (EN 1992-1-1 strength classes); others 0.
        private static readonly Dictionary<string, double> _co2Indexes = new Dictionary<string, double>
        {
            ["C20/25"] = 286.7, ["C25/30"] = 303.15, ["C28/35"] = 319.6, ["C30/37"] = 340.75, ["C32/40"] = 347.8, ["C35/45"] = 383.05,
            ["C40/50"] = 411.25, ["C45/55"] = 444.15, ["C50/60"] = 479.4, ["C55/67"] = 517, ["C60/75"] = 540.5,
        };

        public Id Id { get; set; } = new Id();

        /// <summary>The name (= Id.Name).</summary>
        public string Name
        {
            get => Id.Name;
            set => Id.Name = value;
        }

        public MaterialType MaterialType { get; set; }

        public Color Color { get; set; }

        /// <summary>Material model of a soil (e.g. "Linear").</summary>
        public string Model { get; set; }

        /// <summary>Characteristic friction angle [deg].</summary>
        public double Phik { get; set; }

        /// <summary>Effective characteristic cohesion [kN/m2].</summary>
        public double Ck { get; set; }

        /// <summary>Characteristic undrained shear strength [kN/m2].</summary>
        public double Cuk { get; set; }

        /// <summary>Characteristic rock strength [kN/m2].</summary>
        public double Rk { get; set; }

        /// <summary>Unit weight above the ground water [kN/m3].</summary>
        public double Gamma { get; set; }

        /// <summary>Effective unit weight below the ground water [kN/m3].</summary>
        public double GammaEff { get; set; }

        /// <summary>Elasticity modulus [kN/m2]; 0 = no settlement calculation.</summary>
        public double M0 { get; set; }

        public static implicit operator string(Material material) => material?.Name;

        public override string ToString() => Name;

        public static Material SoilDrained(string name, string model, double phik, double ck, double gamma, double gammaEff, double m0, Color? color = null)
            => Soil(name, model, MaterialType.SoilDrained, color ?? Color.FromArgb(150, Color.SandyBrown), phik, ck, 0, 0, gamma, gammaEff, m0);

        public static Material SoilUnDrained(string name, string model, double cuk, double gamma, double gammaEff, double m0, Color? color = null)
            => Soil(name, model, MaterialType.SoilUnDrained, color ?? Color.FromArgb(150, Color.RosyBrown), 0, 0, cuk, 0, gamma, gammaEff, m0);

        public static Material SoilCombined(string name, string model, double phik, double ck, double cuk, double gamma, double gammaEff, double m0, Color? color = null)
            => Soil(name, model, MaterialType.SoilCombined, color ?? Color.FromArgb(90, Color.SaddleBrown), phik, ck, cuk, 0, gamma, gammaEff, m0);

        public static Material SoilRock(string name, string model, double rk, double gamma, double gammaEff, double m0, Color? color = null)
            => Soil(name, model, MaterialType.SoilRock, color ?? Color.FromArgb(90, Color.Gray), 0, 0, 0, rk, gamma, gammaEff, m0);

        /// <summary>
        /// Embodied CO2 of the concrete [kg/m3]; 0 when no data.
        /// </summary>
        public double GetCO2Index() => Name != null && _co2Indexes.TryGetValue(Name, out var index) ? index : 0;

        /// <summary>
        /// fctm [MPa] of the concrete (EN 1992-1-1 Table 3.1): 0.30 fck^(2/3) up to C50/60, else 2.12 ln(1 + fcm/10), fcm = fck + 8; fck from the name.
        /// </summary>
        public double GetConcreteMeanTensileStrength()
        {
            var fck = FirstNumber(Name) ?? 0;
            return fck <= 50 ? 0.30 * Math.Pow(fck, 2.0 / 3.0) : 2.12 * Math.Log(1 + (fck + 8) / 10);
        }

        /// <summary>
        /// fyk [MPa]: the first number in the bar name (B500 -> 500, S235JRG2 -> 235); 500 (as B500) if it has none (N, K, Y, Z, R).
        /// </summary>
        public double GetRebarYieldStrength() => FirstNumber(Name) ?? DefaultRebarYieldStrength;

        private static double? FirstNumber(string name)
        {
            var match = Regex.Match(name ?? "", @"\d+");
            return match.Success ? double.Parse(match.Value) : (double?)null;
        }

        private static Material Concrete(string name) => new Material { Name = name, MaterialType = MaterialType.Concrete };

        private static Material Steel(string name) => new Material { Name = name, MaterialType = MaterialType.SteelBars };

        private static Material Soil(string name, string model, MaterialType type, Color color, double phik, double ck, double cuk, double rk, double gamma, double gammaEff, double m0)
            => new Material { Name = name, Model = model, MaterialType = type, Color = color, Phik = phik, Ck = ck, Cuk = cuk, Rk = rk, Gamma = gamma, GammaEff = gammaEff, M0 = m0 };
    }
}
