//uiBtnFunction、uiDaojishi、uiFenFrm 引用这个命名空间；它没有类型
namespace NDGame.Data
{
}
