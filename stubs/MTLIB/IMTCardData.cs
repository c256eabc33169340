// Stand-in for MagTek MTLIB's IMTCardData: the tracks of a card swiped on a MagTek reader.
namespace MTLIB
{
    public interface IMTCardData
    {
        string getTrack1();
        string getTrack1Masked();
        string getTrack2();
        string getTrack2Masked();
        string getTrack3();
        string getTrack3Masked();
        string getKSN();
    }
}
