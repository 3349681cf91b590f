namespace evleria
{
    // 웹브라우저에서 사용한 구독 정보
    // Service Worker의 push service에서 사용됨
    class Subscription
    {
        // 서비스 완료 시간 (생략 가능)
        public long? expirationTime { get; set; }
        // 구동을 발행한 push service 주소
        public string endpoint { get; set; }
        // 인코딩 방식(aes_128_gcm 또는 aesgcm)과 공개 키 포함
        // 서버에서 메세지를 전송하기 위하여 사용한다.
        public Keys keys { get; set; }
    }
    /// <summary>
    /// Property names match the browser's subscription JSON. p256dh and auth are needed to encrypt
    /// the payload.
    /// </summary>
    class Keys
    {
        public string p256dh { get; set; }
        public string auth { get; set; }
    }
}
