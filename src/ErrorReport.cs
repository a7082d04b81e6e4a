/*
 * Forwards Unity error and exception logs to a remote HTTP endpoint. GetInstance lazily creates
 * the single instance, takes the endpoint from the ERROR_REPORT_URL environment variable or a
 * fallback, and subscribes to Application.logMessageReceived. Each report must pass an
 * empty-endpoint check, a failure latch, a 0.1 s throttle and a duplicate filter. It is then
 * framed with a length header and posted from a new thread.
 */
using System;
using System.Diagnostics;
using System.Text;
using UnityEngine;
using System.Collections.Generic;
using System.Threading;
using AlroZa;

public class ErrorReport
{

    public float messageUpdateSendInterval = 0.1f;   //消息刷新发送间隔
    private string severUrl = "";           //服务器地址
    private int timeOut = 5000;             //超时时间
    /// <summary>
    /// Starts at DateTime.MinValue, so the first error always passes the throttle.
    /// </summary>
    private DateTime lastPostTime;          //上次发送时间
    private static ErrorReport instance;

    /// <summary>
    /// Set by any exception in AddError; from then on every report returns at the first check.
    /// </summary>
    private Boolean isSelfError = false;//是否是Ta的的Bug

    /// <summary>
    /// Holds every sent condition with its stack trace, so each error is sent once.
    /// </summary>
    private Dictionary<string, string> errDic;

    public static ErrorReport GetInstance()
    {
        if (instance == null)
        {
            instance = new ErrorReport();
            instance.Init(Environment.GetEnvironmentVariable("ERROR_REPORT_URL") ?? "https://errors.example/report");
        }
        return instance;
    }

    private void Init(string _severUrl)
    {
        this.severUrl = _severUrl;

        errDic = new Dictionary<string, string>();

        Application.logMessageReceived += CSLogErrorHandler; //注册收集CS error回调

        UnityEngine.Debug.Log("错误日志汇报系统初始化");
    }

    private void CSLogErrorHandler(string condition, string stackTrace, LogType type)
    {
        if (type == LogType.Error || type == LogType.Exception)       //type==LogType.Error日咱将被存储到服务器
        {
            AddError(condition, stackTrace);   //添加错误记录并发送到服务器
        }
    }

    public void AddError(string condition, string stackTrace)
    {
        try
        {
            if (severUrl == "" || isSelfError == true)                                              //错误日志服务器URL
                return;

            //过滤存储频率
            if ((DateTime.Now - lastPostTime).TotalSeconds < messageUpdateSendInterval)
            {
                // An error arriving within messageUpdateSendInterval of the last post is dropped,
                // not queued.
                return;
            }
            //重复错误只上传一次
            if (errDic.ContainsKey(condition) || errDic.ContainsValue(stackTrace))
            {
                // A duplicate also resets the timer, so repeated errors keep extending the quiet
                // window.
                lastPostTime = DateTime.Now;
                return;
            }
            

            lastPostTime = DateTime.Now;

            string message = "APPIdentifier:" + Application.identifier +  "\nTime:" + DateTime.Now.ToString() + "\nErrorCondition:" + condition + "\nErrorStackTrace" + stackTrace + "\n";

            //构建数据
            Byte[] errMessageBytes = System.Text.Encoding.Default.GetBytes(message);   //错误日志消息转换为二进制

            // A 100-byte message gives 104 here, which fits a short, so the else branch writes a
            // two-byte length. Above short.MaxValue the header becomes a zero short followed by
            // the four-byte length, with BitConverter's byte order reversed.
            int messageLength = errMessageBytes.Length + 4;
            ByteBuffer buff;
            if(messageLength > short.MaxValue)
            {
                messageLength += 4;
                buff = new ByteBuffer(messageLength);
                buff.PutShort(0);
                byte[] messageLengthByteArray = BitConverter.GetBytes(messageLength);
                Array.Reverse(messageLengthByteArray);
                buff.Put(messageLengthByteArray);
            } else {
                buff = new ByteBuffer(messageLength);
                buff.PutShort((short)messageLength);
            }
            
            // Recorded before the send; the ContainsKey check above keeps Add from throwing on a
            // repeated condition.
            errDic.Add(condition, stackTrace);
            buff.Put(errMessageBytes);
            // Rewinds so Get reads the frame from its start.
            buff.SetPosition(0);
            Byte[] sendBytes = new byte[messageLength];
            buff.Get(sendBytes);
            HTTPRequest errorRequest = new HTTPRequest(severUrl, "POST", timeOut, (response) => { });  //使用post 方法发送
            errorRequest.SetPostBytes(sendBytes);

            // Logged at Log level, so CSLogErrorHandler ignores it and the report does not feed
            // back into itself.
            UnityEngine.Debug.Log("错误日志汇报:" + message);

            // Runs the request on its own thread so the log callback does not wait on it.
            Thread errorReportThread = new Thread(new ThreadStart(errorRequest.Start));
            errorReportThread.Start();
        }
        catch (Exception e)
        {
            isSelfError = true;
        }
    }
}
