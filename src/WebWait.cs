using UnityEngine;
using System.Collections;

using LANRIVEX.Api;
using LANRIVEX.Tables;

/// <summary>
/// API確認用のWaitクラス
/// </summary>
public class WebWait
{
    /// <summary>
    /// リクエストの状态
    /// </summary>
    private State m_state;

    /// <summary>
    /// リクエスト先
    /// </summary>
    private ApiBase m_api;

    public WebWait(ApiBase api)
    {
        m_api = api;
    }

    /// <summary>
    /// リクエスト完了コールバック
    /// </summary>
    /// <param name="data"></param>
    private void onComplete(ApiBase data)
    {
        // Ends the wait loop; the data passed in is not kept.
        m_state = State.COMPLETE;
    }

    /// <summary>
    /// リクエストエラーコールバック
    /// </summary>
    /// <param name="data"></param>
    /// <param name="selecedAction"></param>
    private void onError(ApiBase data, ApiErrorConfig.eACTION selecedAction)
    {
        // The chosen error action is ignored; only the failed state is recorded.
        m_state = State.ERROR;
    }

    /// <summary>
    /// リクエストを発行
    /// </summary>
    /// <returns></returns>
    public Coroutine Request()
    {
        // リクエストを設定
        m_api.Initialize(
            m_api.m_screenId,
            onComplete,
            onError);

        // リクエストをする
        WebRequestManager.WebRequest(m_api);

        // 待機
        return G.dataloadManager.StartCoroutine(wait());
    }

    /// <summary>
    /// 待機
    /// </summary>
    IEnumerator wait()
    {
        while (m_state == State.WAIT)
        {
            yield return null;
        }

        yield break;
    }

    // WAITの状态もわかった上で返す
    public bool IsError()
    {
        return m_state == State.ERROR;
    }

    enum State
    {
        WAIT,
        ERROR,
        COMPLETE
    }

}
