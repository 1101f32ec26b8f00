/*
 * Defines the Chrome Compressor item row with a loadBonus of 2, size, body and band colours, and a
 * tip whose body holds the two placeholders {0} and {1}.
 */
namespace ChromeCompany.Sheets {
    public static class Compressor {
        public static readonly CompressorRow ChromeCompressor = new CompressorRow{id="chrome_compressor",name="Chrome Compressor",likeItem="Big bolt",loadBonus=2,height=0.3f,width=0.12f,r=0.55f,g=0.57f,b=0.6f,bandR=0.99f,bandG=0.93f,bandB=0.04f,tipTitle="CHROME COMPRESSOR INSTALLED",tipBody="Cyberware load limit +{0} for the whole crew. New limit: {1}.",verified=false};
        public static readonly CompressorRow[] All = new[]{ChromeCompressor};
    }
}
