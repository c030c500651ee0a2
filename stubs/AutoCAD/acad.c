/* Stands in for acad.exe: its acedCmd hands the result buffer to the managed stand-in's command line. */
static int (*callback)(void *);

void setCmdCallback(int (*cmd)(void *))
{
    callback = cmd;
}

int acedCmd(void *resbuf)
{
    return callback(resbuf);
}
