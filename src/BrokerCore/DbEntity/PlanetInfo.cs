namespace BrokerCore.DbEntity
{
    // DB Table : planet_info
    // Desc : 플래닛 정보
    public class PlanetInfo
    {
        public required string PlanetId { get; init; }          // 플래닛 아이디
        public required string PlanetName { get; init; }        // 플래닛 명
        public required string CompanyName { get; init; }       // 회사 명
        /// <summary>
        /// Holds the planet's secret key, so avoid logging or serializing this record as a whole.
        /// </summary>
        public required string SecretKey { get; init; }                 // 보안 키
        public string Description { get; init; } = "";          // 설명
        /// <summary>
        /// Expected values are listed to the right. The type does not enforce them.
        /// </summary>
        public required string ServerType { get; init; }        // 서버 종류       "liveplatform", "rndplatform", "reviewplatform"
        public DateTime CreatedAt { get; init; }                // 생성 시간
        /// <summary>
        /// The only mutable field, so updates touch UpdatedAt alone.
        /// </summary>
        public DateTime UpdatedAt { get; set; }                 // 수정 시간
    }
}
