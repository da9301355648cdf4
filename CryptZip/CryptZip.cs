/*
 * Defines two enums: compression levels whose values 0 to 9 are used directly as zip levels, and
 * protocol message codes in which each request is paired with an acknowledgement.
 */
namespace CryptZip
{
    public enum CompressLevel
    {
        Store=0,
        CompressLevel1=1,
        CompressLevel2=2,
        CompressLevel3=3,
        CompressLevel4=4,
        CompressLevel5=5,
        CompressLevel6=6,
        CompressLevel7=7,
        CompressLevel8=8,
        BestCompression=9
    };

    /// <summary>
    /// Each request code is odd and its acknowledgement is the next even number, for example
    /// FileSegment 9 and FileSegmentACK 10.
    /// </summary>
    public enum ArtProtocol
    {
        PublicKeyReq = 1,
        PublicKeyACK = 2,
        SecretKey = 3,
        SecretKeyACK = 4,
        Message = 5,
        MessageACK = 6,
        FileName = 7,
        FileNameACK = 8,
        FileSegment = 9,
        FileSegmentACK = 10,
        EndConnection = 11,
        EndConnectionACK = 12,
        SecretKeyUpdate=13,
        SecretKeyUpdateACK=14
    };

};
