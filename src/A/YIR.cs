/*
 * Byte opcodes matching the WebSocket frame opcodes: data frames Continuation, Text and Binary as
 * 0x0 to 0x2, control frames Close, Ping and Pong as 0x8 to 0xA.
 */
namespace A {
    public enum YIR : byte {
        Continuation = 0x00,
        Text = 0x01,
        Binary = 0x02,
        Close = 0x08,
        Ping = 0x09,
        Pong = 0x0a
    }
}
